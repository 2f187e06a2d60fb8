// Stand-in for the White UI automation library (White.Core), which no package registry serves:
// only the members that UnitTest1 calls. It hands the real work on to the .NET Framework's
// UI Automation (System.Windows.Automation), and so runs on Windows only.
using System;
using System.Diagnostics;
using System.Windows.Automation;
using White.Core.Configuration;
using White.Core.UIItems;
using White.Core.UIItems.WindowItems;

namespace White.Core
{
    public class Application : IDisposable
    {
        private readonly Process process;

        private Application(Process process)
        {
            this.process = process;
        }

        public static Application Launch(ProcessStartInfo startInfo)
        {
            return new Application(Process.Start(startInfo));
        }

        /// <summary>
        /// Throws as soon as no matching window is found, whereas White's own GetWindow keeps
        /// retrying until its configured window timeout.
        /// </summary>
        public Window GetWindow(string title)
        {
            var condition = new AndCondition(
                new PropertyCondition(AutomationElement.ProcessIdProperty, process.Id),
                new PropertyCondition(AutomationElement.NameProperty, title));
            AutomationElement element = AutomationElement.RootElement.FindFirst(TreeScope.Children, condition);
            if (element == null)
            {
                throw new InvalidOperationException(string.Format("No window '{0}' in process {1}", title, process.Id));
            }
            return new Window { Element = element };
        }

        public void Dispose()
        {
            process.Dispose();
        }
    }
}

namespace White.Core.Configuration
{
    public class CoreAppXmlConfiguration
    {
        public static readonly CoreAppXmlConfiguration Instance = new CoreAppXmlConfiguration();

        public IWaitHook AdditionalWaitHook { get; set; }
    }
}

namespace White.Core.UIItems
{
    public interface IWaitHook
    {
        void WaitFor(UIItemContainer itemContainer);
    }

    public class UIItem
    {
        internal AutomationElement Element;
        internal UIItemContainer Container;

        protected void CallWaitHook()
        {
            IWaitHook hook = CoreAppXmlConfiguration.Instance.AdditionalWaitHook;
            if (hook != null)
            {
                hook.WaitFor(Container);
            }
        }
    }

    public class UIItemContainer : UIItem
    {
        public T Get<T>(string name) where T : UIItem, new()
        {
            AutomationElement element = Element.FindFirst(TreeScope.Descendants,
                new PropertyCondition(AutomationElement.AutomationIdProperty, name));
            if (element == null)
            {
                throw new InvalidOperationException(string.Format("No item '{0}'", name));
            }
            return new T { Element = element, Container = this };
        }
    }

    public class TextBox : UIItem
    {
        public string Text
        {
            get { return (string)Element.GetCurrentPropertyValue(ValuePattern.ValueProperty); }
            set
            {
                ((ValuePattern)Element.GetCurrentPattern(ValuePattern.Pattern)).SetValue(value);
                CallWaitHook();
            }
        }
    }

    public class Button : UIItem
    {
        public void Click()
        {
            ((InvokePattern)Element.GetCurrentPattern(InvokePattern.Pattern)).Invoke();
            CallWaitHook();
        }
    }
}

namespace White.Core.UIItems.WindowItems
{
    public class Window : UIItemContainer
    {
    }
}
