/*
 * Settings help view model that only passes its wifi controller service and tower repository to
 * the base view model, and whose view update does nothing.
 */
using Contract.Interface;
using Contract.Model;

namespace Contract.ViewModel.Settings
{
    public class HelpVM : Model.BaseVM 
    {
        public HelpVM(IWifiControllerService wifiControllerService, ITowerRepository repository) : base(wifiControllerService, repository)
        {
            
        }

        public void UpdateView()
        {
            
        }
    }
}
