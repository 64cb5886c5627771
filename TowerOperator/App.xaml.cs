/*
 * Builds the Xamarin.Forms application with a single Main page as its root, while the start, sleep
 * and resume hooks do nothing.
 */
using Xamarin.Forms;

namespace TowerOperator
{
    public class App : Application
    {
        /// <summary>
        /// Same object as MainPage, kept typed as Main.
        /// </summary>
        public Main TowerOperatorMain;

        public App ()
        {
			// The root page of your application
			MainPage = TowerOperatorMain = new Main();
        }

        protected override void OnStart ()
        {
        }
		
        protected override void OnSleep ()
        {
        }
		
        protected override void OnResume ()
        {
        }
    }
}
