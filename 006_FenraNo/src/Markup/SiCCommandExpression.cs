using System;
using System.Windows;
using System.Windows.Input;

namespace FenraNo.Markup
{
    /// <summary>
    /// Ein BindingExpression für MarkupExtension welche ein ICommand Erzeugen, z.B. {SiCCommand ...}.
    /// </summary>
    /// <typeparam name="TObject">Das Zielobjekt der Eigenschaft</typeparam>
    public abstract class SiCCommandExpression<TObject> : SiCAdapterExpression<TObject>, ICommand
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der SiCCommandExpression{TObject} Klasse.
        /// </summary>
        /// <param name="targetObject"></param>
        /// <param name="targetProperty"></param>
        protected SiCCommandExpression(TObject targetObject, DependencyProperty targetProperty)
            : base(targetObject, targetProperty)
        {
        }


        #region ICommand Implementierung

        /// <summary>
        /// Wird von der WPF-Infrastruktur Feststellung verwendet, ob sich die Kann-Ausführen-Bedingung eines Befehls geändert hat.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwarded to CommandManager.RequerySuggested, so subclasses signal a change by
            // calling CommandManager.InvalidateRequerySuggested instead of raising this event.
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Definiert die Methode, die bestimmt, ob der Befehl im aktuellen Zustand ausgeführt werden kann.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        bool ICommand.CanExecute(object parameter)
        {
            // Explicit implementation keeps CanExecute and Execute protected for subclasses while
            // still serving ICommand.
            return CanExecute(parameter);
        }

        /// <summary>
        /// Definiert die Methode, die aufgerufen wird, wenn der Befehl aufgerufen wird.
        /// </summary>
        /// <param name="parameter"></param>
        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        /// <summary>
        /// Überprüft den aktuellen Wert, ob der Befehl ausgeführt werden kann.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected abstract bool CanExecute(object parameter);
        /// <summary>
        /// Führt den Befehl aus.
        /// </summary>
        /// <param name="parameter"></param>
        protected abstract void Execute(object parameter);

        #endregion //ICommand

    }
}
