/*
 * Draws a one-line text summary of the selected trigger (channel label, level with unit, and edge
 * name) in white at the part's top-left corner. The text comes from the TriggerSettingViewModel
 * given to SetViewModel, which must be set before Draw. The mouse overrides do nothing, so this
 * part never reacts to input.
 */
using System.Drawing;

namespace Streaming
{ 
    class WavePictureViewTriggerInfoParts : WavePictureViewParts
    {
        private readonly Font font;
        private readonly int top, left, right, bottom;
        private readonly int width, height;
        private TriggerSettingViewModel viewModel;
        public WavePictureViewTriggerInfoParts(Font font, int top, int left, int width, int height)
        {
            
            this.font = font;
            this.top = top;
            this.left = left;
            this.width = width;
            this.height = height;
            this.bottom = top + height;
            this.right = left + width;
        }

        public void SetViewModel(TriggerSettingViewModel viewModel)
        {
            this.viewModel = viewModel;
        }
        public override void Draw(Graphics graphics)
        {
            var labelText = viewModel.SelectedTrigger.PointerLabel;
            var triggerLevel = viewModel.SelectedTrigger.Trigger.TriggerLevel;
            var triggerUnit = viewModel.SelectedTrigger.Signal.Unit.Unit;
            var triggerEdge = viewModel.SelectedTriggerEdge.Name;

            // For example, label CH1, level 0.5, unit V and edge Rising give "TRIGGER: CH=CH1
            // LEVEL=0.5 V EDGE=Rising" followed by a line break.
            var text = string.Format("TRIGGER: CH={0} LEVEL={1} EDGE={2}", labelText, triggerLevel + " " + triggerUnit, triggerEdge)+ "\r\n";
            graphics.DrawString(text, this.font, Brushes.White,
                new PointF(this.left, this.top));
        }

        public override void MouseDoubleClick()
        {
        }

        public override void MouseDown()
        {
        }

        public override void MouseMove(int x, int y)
        {
        }

        public override void MouseUp()
        {
        }
    }
}
