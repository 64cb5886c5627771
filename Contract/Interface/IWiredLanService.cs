/*
 * Lists wired network adapters as a sequence of strings.
 */
using System.Collections.Generic;

namespace Contract.Interface
{
    public interface IWiredLanService
    {
        IEnumerable<string> GetAdapters();
    }
}
