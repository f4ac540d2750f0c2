using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace PlayerXP
{
  public partial class App : Application
  {
    public App()
    {
      this.Startup += this.OnStartup;
      this.Exit += this.OnExit;
      this.UnhandledException += new EventHandler<ApplicationUnhandledExceptionEventArgs>(Application_UnhandledException);
      this.InitializeComponent();
    }
    
    private void OnStartup(object sender, StartupEventArgs e)
    {
      // The host page must supply a VideoUrl init parameter; if it is absent, the indexer throws
      // at startup and the exception reaches Application_UnhandledException.
      this.RootVisual = new Page(e.InitParams["VideoUrl"]);
    }

    private void OnExit(object sender, EventArgs e)
    {
    }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!System.Diagnostics.Debugger.IsAttached)
            {

                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                e.Handled = true;
                // Reporting is queued on the dispatcher so the browser call runs on the UI thread
                // after this handler returns.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            // A failure while reporting is swallowed so it cannot raise another unhandled
            // exception.
            try
            {
                string errorMsg = e.ExceptionObject.Message + "\\n" + e.ExceptionObject.StackTrace;
                // Quotes and CRLFs are escaped so the message stays inside the JavaScript string
                // literal given to Eval.
                errorMsg = errorMsg.Replace("\"", "\\\"").Replace("\r\n", "\\n");

		System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (System.Exception)
            {
            }
        }
  }
}
