using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace mTwitter
{
    public partial class App : Application
    {
        /// <summary>
        /// Construtor do objeto App.
        /// </summary>
        public App()
        {
            // Manipulador global de exceções não tratadas. 
            UnhandledException += Application_UnhandledException;

            // Inicialização em XAML padrão do Silverlight.
            InitializeComponent();

        }

        // Código a ser executado em exceções não tratadas
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached, Handled stays false, so the exception still ends the app
            // after the break. Without one, setting Handled keeps the app running.
            if (Debugger.IsAttached)
            {
                // Ocorreu uma exceção não tratada; interromper no depurador.
                Debugger.Break();
            }
            else
            {
                // Sem depurador, a exceção é marcada como tratada e exibida
                // em uma caixa de diálogo de mensagem
                e.Handled = true; 

                // Exibir a mensagem de exceção
                MessageBox.Show(e.ExceptionObject.Message + Environment.NewLine + e.ExceptionObject.StackTrace, "Error", MessageBoxButton.OK);
            }
        }
    }
}
