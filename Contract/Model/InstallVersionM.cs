/*
 * Plain data record that holds a single integer version number and nothing else.
 */
namespace Contract.Model
{
    public class InstallVersionM
    {
        public int VersionNumber { get; set; }
    }
}
