// Stand-in for Unity's InputField: holds the text; nothing is typed, so onEndEdit is raised only by callers.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }
}
