using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Behaviors
{
    /// <summary>
    /// Runs a command when the named event of an Entry is raised (LogonView runs SignOnCommand on
    /// Completed). The behaviour takes the Entry's binding context, so its Command binds to the
    /// page's view model.
    /// </summary>
    public class EntryEventToCommandBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EntryEventToCommandBehavior), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EntryEventToCommandBehavior), null);

        private Entry m_Entry;
        private EventInfo m_EventInfo;
        private Delegate m_Handler;

        /// <summary>
        /// Name of the Entry event that runs the command, for example "Completed".
        /// </summary>
        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        /// <summary>
        /// Command run with the Entry's text as its parameter.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            m_Entry = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnEntryBindingContextChanged;

            // Throws when the Entry has no event of that name, so a misspelt name shows at once.
            m_EventInfo = typeof(Entry).GetRuntimeEvent(EventName);
            if (m_EventInfo == null)
            {
                throw new ArgumentException($"EntryEventToCommandBehavior: Entry has no event {EventName}");
            }

            MethodInfo method = typeof(EntryEventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            m_Handler = method.CreateDelegate(m_EventInfo.EventHandlerType, this);
            m_EventInfo.AddEventHandler(bindable, m_Handler);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            m_EventInfo?.RemoveEventHandler(bindable, m_Handler);
            bindable.BindingContextChanged -= OnEntryBindingContextChanged;
            BindingContext = null;
            m_Entry = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnEntryBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = m_Entry.BindingContext;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            var text = m_Entry?.Text;
            if (Command != null && Command.CanExecute(text))
            {
                Command.Execute(text);
            }
        }
    }
}
