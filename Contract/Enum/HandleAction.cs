/*
 * Lists handle actions: none, or sizing from the left, top, right or bottom edge.
 */
using System;

namespace Contract.Enum
{
    public enum HandleAction
    {
        None,
        SizeLeft,
        SizeTop,
        SizeRight,
        SizeBottom
    }
}
