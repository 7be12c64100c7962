/*
 * Holds the data of one size-change event: the view, its new width and height, and a screen
 * rotation value, each stored by the constructor unchanged.
 */
using System;

namespace Evsanix.DataCapture.Core.UI
{
    public class DataCaptureViewSizeEventArgs: EventArgs
    {
        DataCaptureView view;
        int width;
        int height;
        int screenRotation;

        public DataCaptureViewSizeEventArgs (DataCaptureView view, int width, int height, int screenRotation)
        {
            this.view = view;
            this.width = width;
            this.height = height;
            this.screenRotation = screenRotation;
        }
    }
}
