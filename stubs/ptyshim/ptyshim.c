/*
 * ptyshim: an LD_PRELOAD stand-in for the modem lines that a pseudo-terminal does not have.
 *
 * Debian's Mono 6.8 SerialPort cannot open a pty: TIOCMGET fails there with ENOTTY, and Open throws
 * "Inappropriate ioctl for device" because SerialStream sets DtrEnable and RtsEnable. When the real
 * ioctl fails with ENOTTY for TIOCMGET, TIOCMSET, TIOCMBIS or TIOCMBIC, this keeps the bits in memory
 * and returns 0; every other call passes through unchanged.
 *
 * Build: gcc -shared -fPIC -o stubs/ptyshim/ptyshim.so stubs/ptyshim/ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

static int modem_bits;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (real_ioctl == NULL) {
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    }

    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY) {
        switch (request) {
        case TIOCMGET:
            *(int *)arg = modem_bits;
            return 0;
        case TIOCMSET:
            modem_bits = *(int *)arg;
            return 0;
        case TIOCMBIS:
            modem_bits |= *(int *)arg;
            return 0;
        case TIOCMBIC:
            modem_bits &= ~*(int *)arg;
            return 0;
        }
    }

    return result;
}
