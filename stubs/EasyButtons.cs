// Stand-in for the EasyButtons package (not the real one): the attribute that shows a method as an
// inspector button. There is no inspector here, so it only marks the method.
using System;

namespace EasyButtons
{
    public enum ButtonMode { AlwaysEnabled, EnabledInPlayMode, DisabledInPlayMode }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonMode mode = ButtonMode.AlwaysEnabled) { }
    }
}
