/*
 * A WPF markup extension that supplies a translated string for the key in Text, optionally
 * formatted with up to nine parameters, and re-applies it whenever LocalizationManager.Default
 * raises LanguageChanged. ProvideValue records the target object and property, then registers the
 * extension in a weak table keyed by that target, so the extension lives as long as the target
 * does. Each instance subscribes at construction through a handler that holds it only weakly. On a
 * language change, UpdateValue writes the new translation back, marshalling dependency-property
 * writes onto the object's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

namespace Vellelia.Common.Localization.Wpf
{
    public class trExtension : MarkupExtension
    {
        /// <summary>
        /// Keys are held weakly, and each target's list keeps the extensions applied to it alive.
        /// Without this, the only reference to an extension would be the weak one in the handler,
        /// and it could be collected before any language change.
        /// </summary>
        private static readonly ConditionalWeakTable<object, List<trExtension>> _anchors =
            new ConditionalWeakTable<object, List<trExtension>>();

        /// <summary>
        /// Set by ProvideValue and null until then, in which case UpdateValue returns without doing
        /// anything.
        /// </summary>
        private object _targetObject;
        /// <summary>
        /// Handled only as a DependencyProperty or a PropertyInfo; UpdateValue ignores a property
        /// of any other kind.
        /// </summary>
        private object _targetProperty;

        [ConstructorArgument("text")]
        public object Text { get; set; }

        [ConstructorArgument("param1")]
        public object Param1 { get; set; }

        [ConstructorArgument("param2")]
        public object Param2 { get; set; }

        [ConstructorArgument("param3")]
        public object Param3 { get; set; }

        [ConstructorArgument("param4")]
        public object Param4 { get; set; }

        [ConstructorArgument("param5")]
        public object Param5 { get; set; }

        [ConstructorArgument("param6")]
        public object Param6 { get; set; }

        [ConstructorArgument("param7")]
        public object Param7 { get; set; }

        [ConstructorArgument("param8")]
        public object Param8 { get; set; }

        [ConstructorArgument("param9")]
        public object Param9 { get; set; }

        public trExtension()
        {
            Initialize();
        }
        public trExtension(object text) : this()
        {
            Text = text;
        }

        /// <summary>
        /// Unset parameters default to null. Translate checks only Param1, so a null Param1 selects
        /// the unformatted overload even when later parameters are set.
        /// </summary>
        public trExtension(object text,
            object param1 = null,
            object param2 = null,
            object param3 = null,
            object param4 = null,
            object param5 = null,
            object param6 = null,
            object param7 = null,
            object param8 = null,
            object param9 = null)
            : this()
        {
            Text = text;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
            Param4 = param4;
            Param5 = param5;
            Param6 = param6;
            Param7 = param7;
            Param8 = param8;
            Param9 = param9;
        }

        private void Initialize()
        {
            // The handler is attached once per instance and holds the extension only weakly;
            // the extension is kept alive by its targets through _anchors, so both can be
            // collected once the targets are unreachable.
            var weakSelf = new WeakReference(this);
            LocalizationManager.Default.LanguageChanged += (sender, args) =>
            {
                var self = weakSelf.Target as trExtension;
                if (self != null)
                {
                    self.UpdateValue();
                }
            };
        }

        public sealed override object ProvideValue(IServiceProvider serviceProvider)
        {

            var provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;

            if (provideValueTarget != null)
            {
                _targetObject = provideValueTarget.TargetObject;
                _targetProperty = provideValueTarget.TargetProperty;
                if (_targetObject != null)
                {
                    // A single target can anchor several extensions, which is why each key maps to
                    // a list.
                    _anchors.GetOrCreateValue(_targetObject).Add(this);
                }
            }

            // Supplies the translation for the current language as the initial value; later
            // updates go through UpdateValue.
            return Translate();
        }

        private void UpdateValue()
        {
            if (_targetObject == null)
            {
                return;
            }

            // When you set values calculated from TranslateExtension,
            // normal set method causes exception at WPF application.
            // The object needs a dispatcher thread to check access.
            // Therefore directly using dispatcher.
            // For more information:
            // http://stackoverflow.com/questions/25673547/wpf-how-to-update-several-text-blocks-using-translate-extension

            PropertyInfo propertyInfo;
            if (_targetProperty is DependencyProperty)
            {
                var dependencyObject = _targetObject as DependencyObject;
                var dependencyProperty = _targetProperty as DependencyProperty;

                if (dependencyObject == null)
                {
                    return;
                }

                // Translate is called inside the action, so when the action is marshalled it also
                // runs on the dispatcher's thread.
                Action action = delegate
                {
                    dependencyObject.SetValue(dependencyProperty, Translate());
                };

                var canAccess = dependencyObject.CheckAccess();
                if (canAccess) // The calling thread owns the Dispatcher.
                {
                    action();
                }
                else // The calling thread does not own the Dispatcher.
                {
                    // Invoke is synchronous, so the LanguageChanged handler waits until the owning
                    // thread has set the value.
                    dependencyObject.Dispatcher.Invoke(action);
                }

            }
            else if ((propertyInfo = _targetProperty as PropertyInfo) != null)
            {
                // Plain CLR properties are set directly on the calling thread, with no dispatcher
                // check.
                propertyInfo.SetValue(_targetObject, Translate(), null);
            }
        }

        private object Translate()
        {
            // For example, with Text "Hello" and no parameters, the one-argument overload is used;
            // once Param1 is set, all nine parameters are passed, nulls included. Text must not be
            // null, because ToString is called on it.
            if (Param1 == null)
            {
                return LocalizationManager.Default.Translate(Text.ToString());
            }

            return LocalizationManager.Default.Translate(Text.ToString(),
                Param1, Param2, Param3, Param4, Param5, Param6, Param7, Param8, Param9);
        }
    }
}
