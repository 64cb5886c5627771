/*
 * Lists static map feature kinds; MapsVM.UpdateView builds one MapFeatureVM for each of the four.
 */
using System;

namespace Contract.Enum
{
    public enum StaticFeatureType
    {
		Track,
        Building,
        OverPass,
        Label
    }
}
