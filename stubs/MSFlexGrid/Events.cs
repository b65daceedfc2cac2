// Stand-in for the MSFlexGrid ActiveX wrapper's event arguments and delegates (AxMSFlexGridLib): only the fields the code reads.
namespace AxMSFlexGridLib
{
    public delegate void DMSFlexGridEvents_KeyDownEventHandler(object sender, DMSFlexGridEvents_KeyDownEvent e);
    public delegate void DMSFlexGridEvents_MouseDownEventHandler(object sender, DMSFlexGridEvents_MouseDownEvent e);
    public delegate void DMSFlexGridEvents_MouseMoveEventHandler(object sender, DMSFlexGridEvents_MouseMoveEvent e);
    public delegate void DMSFlexGridEvents_MouseUpEventHandler(object sender, DMSFlexGridEvents_MouseUpEvent e);

    public class DMSFlexGridEvents_KeyDownEvent
    {
        // virtual-key code of the key pressed
        public short keyCode;

        public DMSFlexGridEvents_KeyDownEvent(short keyCode)
        {
            this.keyCode = keyCode;
        }
    }

    public class DMSFlexGridEvents_MouseDownEvent
    {
        // 1 = left, 2 = right, 4 = middle
        public short button;

        public DMSFlexGridEvents_MouseDownEvent(short button)
        {
            this.button = button;
        }
    }

    public class DMSFlexGridEvents_MouseMoveEvent
    {
    }

    public class DMSFlexGridEvents_MouseUpEvent
    {
        // 1 = left, 2 = right, 4 = middle
        public short button;

        public DMSFlexGridEvents_MouseUpEvent(short button)
        {
            this.button = button;
        }
    }
}
