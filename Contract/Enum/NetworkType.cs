/*
 * Classifies a network as Unknown, InfrastructureAP, ControllerAP or WiredLAN; ControllerNetM
 * stores one in NetType.
 */
using System;

namespace Contract.Enum
{
    public enum NetworkType
    {
        Unknown,
        InfrastructureAP,
        ControllerAP,
        WiredLAN,
    }
}
