/*
 * Summarises the current selection: which kinds it holds, whether it holds several items or any
 * locked ones, and its count.
 */
namespace Contract.Miscellaneous
{
    using Enum;

    public class SelectionDetail
    {
        public SelectionType SelectionType { get; set; }
        public bool Multiple { get; set; }
        public bool AnyLocked { get; set; }
        public int SelectionCount { get; set; }
    }
}
