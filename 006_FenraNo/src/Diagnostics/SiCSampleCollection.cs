/*
 * Serves as an abstract base for named diagnostic sample sets that belong to a counter group and
 * report changes through INotifyPropertyChanged. Init takes the group's lock object, which derived
 * classes share with the group. Derived classes compute snapshots, fire change events and reset
 * themselves. Close detaches all listeners.
 */
using System.ComponentModel;
using

System.Threading;

using System.Windows.Threading;

namespace FenraNo.Diagnostics {
  public abstract class SiCSampleCollection : INotifyPropertyChanged {
    /// <summary>
    /// A null property name tells WPF bindings that every property changed, so one shared instance
    /// serves all such notifications.
    /// </summary>
    protected static readonly System.ComponentModel.PropertyChangedEventArgs PropertyChangedEventArgsForAll = new System.ComponentModel.PropertyChangedEventArgs(null);

    internal abstract void CalcSnapShot(double timeFactor);
    internal abstract void OnSnapShot(bool fireNewSnapshot);
    internal abstract void Reset();

    /// <summary>
    /// LockObject and Name stay null until this runs.
    /// </summary>
    internal void Init(SiCEventCounterGroup group, string name) {
      LockObject = group.LockObject;
      Name = name;
    }

    public object LockObject { get; private set; }
    public string Name { get; private set; }

    internal virtual void Close() {
      this.PropertyChanged = null;
    }

    public string Text { get { return this.ToString(); } }

    #region INotifyPropertyChanged members

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    protected void OnAllPropertyChanged() { OnPropertyChanged(PropertyChangedEventArgsForAll); }
    protected void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args) {
      // Copying the delegate first keeps a listener removed after the null check from causing a
      // null call.
      var handler = this.PropertyChanged;
      if (handler != null)
        handler(this, args);
    }
    protected void OnPropertyChanged(string propertyName) {
      var handler = this.PropertyChanged;
      if (handler != null)
        handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    #endregion INotifyPropertyChanged members
  }
}
