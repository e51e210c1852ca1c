// Stand-in for WPFLocalizeExtension's LocExtension (the WPF localization library, not served here):
// it binds a dependency property to a localized key, writes the value for the current culture and
// writes it again whenever LocalizeDictionary's culture changes.
using System;
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    public class LocExtension
    {
        private WeakReference _target;
        private DependencyProperty _property;

        public LocExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        /// <summary>
        /// Returns false when targetProperty is no DependencyProperty; the target is held weakly.
        /// </summary>
        public bool SetBinding(DependencyObject targetObject, object targetProperty)
        {
            var property = targetProperty as DependencyProperty;
            if (targetObject == null || property == null)
                return false;
            if (_target == null)
                LocalizeDictionary.Instance.CultureChanged += OnCultureChanged;
            _target = new WeakReference(targetObject);
            _property = property;
            UpdateTarget(targetObject);
            return true;
        }

        private void OnCultureChanged(object sender, EventArgs e)
        {
            var target = _target.Target as DependencyObject;
            if (target == null)
                LocalizeDictionary.Instance.CultureChanged -= OnCultureChanged;
            else
                UpdateTarget(target);
        }

        private void UpdateTarget(DependencyObject target)
        {
            var provider = LocalizeDictionary.Instance.DefaultProvider;
            if (provider != null)
                target.SetValue(_property, provider.GetLocalizedObject(Key, target, LocalizeDictionary.Instance.Culture));
        }
    }
}
