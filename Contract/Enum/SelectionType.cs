/*
 * Says what a selection holds: nothing, static features, logical devices, or both.
 */
using System;

namespace Contract.Enum
{
    public enum SelectionType
    {
        None,
        StaticFeature,
        LogicalDevice,
        Both,
    }
}
