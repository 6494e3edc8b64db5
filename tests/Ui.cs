using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

// 测试中的模态窗口由计时器代答: 消息框记下文字并按 answer 关闭, 其他窗口交给 handle
public static class Ui
{
    public static List<string> Answer(Action action, DialogResult answer = DialogResult.OK, Func<Form, bool> handle = null)
    {
        List<string> messages = new List<string>();
        // A WinForms timer ticks on the UI thread, including during a modal dialog's message loop.
        // This lets it answer dialogs opened by action.
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // Snapshot with ToList because answering closes forms. Forms already answered
            // (DialogResult set) are skipped on later ticks.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && f.DialogResult == DialogResult.None).ToList())
            {
                // Message boxes are recognised by their private msgbox_text field.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(f));
                    f.DialogResult = answer;
                }
                else if (handle != null && handle(f))
                {
                    messages.Add(f.Name);
                }
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            // Disposing stops the timer, so dialogs opened after action returns are not answered.
            timer.Dispose();
        }
        return messages;
    }

    public static T Find<T>(Control parent, string name) where T : Control
    {
        // Searches all descendants and takes the first match. It throws if none exists.
        return (T)parent.Controls.Find(name, true)[0];
    }

    public static T Field<T>(object o, string name)
    {
        // Looks up private fields of the runtime type only; fields declared on a base class are
        // not found.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public static void Call(object o, string name, params object[] args)
    {
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }
}
