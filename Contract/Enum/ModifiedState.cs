/*
 * Marks an item's change status: unchanged, modified, newly added or deleted.
 */
using System;

namespace Contract.Enum
{
    public enum ModifiedState
    {
        Unchanged,
        Modified,
        New,
        Deleted
    }
}
