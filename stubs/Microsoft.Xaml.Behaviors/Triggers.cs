// Stand-in for Microsoft.Xaml.Behaviors, written for this project: event triggers that run their
// actions when an event of the object they are attached to is raised. They are freezables so that
// bindings in actions see the object's data context.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerAction : Freezable
    {
        protected internal abstract void Invoke(object parameter);
    }

    public class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
    }

    [System.Windows.Markup.ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new PropertyMetadata());

        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsPropertyKey.DependencyProperty);

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.Invoke(parameter);
            }
        }

        internal abstract void Attach(DependencyObject associatedObject);
    }

    public class TriggerCollection : FreezableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore() => new TriggerCollection();
    }

    public class EventTrigger : TriggerBase
    {
        /// <summary>
        /// There is no default here, so an unset EventName makes Attach throw. The library's
        /// EventTrigger listens to Loaded when no name is given.
        /// </summary>
        public string EventName { get; set; }

        internal override void Attach(DependencyObject associatedObject)
        {
            var eventInfo = associatedObject.GetType().GetEvent(EventName, BindingFlags.Public | BindingFlags.Instance);
            var handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            eventInfo.AddEventHandler(associatedObject, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs args) => InvokeActions(args);

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// When set, the command gets the event's arguments as its parameter.
        /// </summary>
        public bool PassEventArgsToCommand { get; set; }

        protected internal override void Invoke(object parameter)
        {
            // This stub has no CommandParameter, so the command gets the event arguments or null.
            // The library passes a set CommandParameter ahead of either.
            var commandParameter = PassEventArgsToCommand ? parameter : null;
            if (Command?.CanExecute(commandParameter) == true)
            {
                Command.Execute(commandParameter);
            }
        }

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
    }
}
