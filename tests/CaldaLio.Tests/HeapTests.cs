/*
 * Checks that Allocate returns a 32-byte-aligned block below int.MaxValue and that allocating
 * still works after Deallocate.
 */
using Xunit;

public class HeapTests
{
    [Fact]
    public unsafe void AllocateAlignsLargeBlocksAndDeallocateTakesThemBack()
    {
        void* block = Module1.Allocate(4096u, 1u, true);
        Assert.Equal(0L, (long)block & 31);
        Assert.True((long)block < int.MaxValue);
        *(byte*)block = 7;
        Module1.Deallocate(block, 4096u, 1u);
        Assert.True(Module1.Allocate(4096u, 1u, true) != null);
    }
}
