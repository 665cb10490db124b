using System;
using System.Windows;
using RenriRix.Enums;
using RenriRix.Utils;

namespace RenriRix.Handlers
{
    /// <summary>An error meant for the user, with the text of its resource code and its level.</summary>
    public class MCCException : Exception
    {
        public MCCException(ResourceCode code, ErrorLevel level, string message, Exception inner) : base(message, inner)
        {
            Code = code;
            Level = level;
        }

        public ResourceCode Code { get; }
        public ErrorLevel Level { get; }
    }

    public static class ErrorHandler
    {
        public static void LogError(string message, ErrorLevel level) => Log.Write(level.ToString(), message);

        public static void LogError(this Exception exception) => LogError(exception.ToString(), ErrorLevel.ERROR);

        /// <summary>
        /// Logs the error and, when asked, shows its message as DefaultForLevel says: in the main window's footer,
        /// coloured by its level, while the window is shown, else in a message box.
        /// </summary>
        public static void HandleError(this Exception exception, bool showMessage, MessageViewMethod method)
        {
            var level = exception is MCCException mcc ? mcc.Level : ErrorLevel.ERROR;
            LogError(exception.ToString(), level);
            if (!showMessage)
                return;

            var mainWindow = WindowManager.Instance.ViewModel;
            if (mainWindow.View.IsVisible)
                mainWindow.ShowMessage(exception.Message, level);
            else
                MessageBox.Show(exception.Message, "DalneNex", MessageBoxButton.OK,
                    level >= ErrorLevel.ERROR ? MessageBoxImage.Error : MessageBoxImage.Warning);
        }
    }

    public static class ControllerFeatureHandler
    {
        /// <summary>The feature key the controller's help is opened under.</summary>
        public const string ControllerHelpFeature = "ControllerHelp";
    }
}
