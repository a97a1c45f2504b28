/*
 * Tests FirmwareReader, which steps through a file in fixed-size blocks as an enumerator or a
 * sequence and reports PercentRead. Eight bytes read in blocks of four give two blocks, at 50 and
 * 100 percent. Enumeration continues from the current position until Reset. A file that doesn't
 * divide into whole blocks fails, and a missing file is rejected at construction.
 */
using System.IO;
using System.Linq;
using ObleMex.FirmwareLoader;
using Xunit;

namespace FirmwareLoader.Tests.ObleMex
{
    public class FirmwareReaderTests
    {
        [Fact]
        public void ReadsFullBlocksWithProgressAcrossForeachesAndRejectsAShortLastBlock()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, Enumerable.Range(0, 8).Select(i => (byte)i).ToArray());
                using (var reader = new FirmwareReader(file, 4))
                {
                    Assert.True(reader.MoveNext());
                    Assert.Equal(new byte[] { 0, 1, 2, 3 }, reader.CurrentBlock());
                    Assert.Equal(50, reader.PercentRead);
                    Assert.True(reader.MoveNext());
                    Assert.Equal(new byte[] { 4, 5, 6, 7 }, reader.CurrentBlock());
                    Assert.Equal(100, reader.PercentRead);
                    Assert.False(reader.MoveNext());
                }

                using (var reader = new FirmwareReader(file, 4))
                {
                    foreach (var block in reader)
                    {
                        Assert.Equal(new byte[] { 0, 1, 2, 3 }, block);
                        break;
                    }

                    // The end of a foreach leaves the file open: the next one continues, and Reset starts again.
                    Assert.Equal(50, reader.PercentRead);
                    // ToList continues from the middle and returns only the second block. After
                    // Reset, Count sees both blocks.
                    Assert.Equal(new[] { new byte[] { 4, 5, 6, 7 } }, reader.ToList());
                    reader.Reset();
                    Assert.Equal(2, reader.Count());
                }

                using (var reader = new FirmwareReader(file, 3))
                {
                    // Blocks of three leave a two-byte tail, which throws IOException.
                    Assert.Throws<IOException>(() => reader.ToList());
                }

                // A missing file throws ArgumentException from the constructor.
                Assert.Throws<System.ArgumentException>(() => new FirmwareReader(file + ".missing", 4));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
