#!/usr/bin/env bash
# Starts the stand-in reader (stubs/ReaderStandIn, not a real reader) on a pseudo-terminal port:
#   stubs/reader-standin.sh PORT SERIAL IMAGE-FILE [MODE...]
# PORT is the link to make, e.g. /dev/ttyUSB0; SERIAL the unit serial number, whose prefix picks
# the model (1166..., 1128..., 1097...); IMAGE-FILE where the flashed image is saved; MODE the
# Bluetooth modes it accepts (default hid hii spp). What it receives and answers goes to stderr.
# Build first with `dotnet build FirmwareLoader.sln`.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/ReaderStandIn/bin/Debug/net48/ReaderStandIn.exe"
port=$1 serial=$2 image=$3
shift 3
exec socat "pty,link=$port,rawer,ignoreeof" "EXEC:mono $exe $serial $image ${*:-hid hii spp}"
