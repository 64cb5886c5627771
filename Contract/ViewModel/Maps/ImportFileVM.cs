/*
 * View model carrying a single file name, with no change notification of its own.
 */
namespace Contract.ViewModel.Maps
{
    public class ImportFileVM : Model.BaseVM
    {
        public string FileName { get; set; }
    }
}
