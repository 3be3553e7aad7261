/*
 * Delegate signatures for mouse event handlers; the up/down variant receives Windows Forms
 * MouseEventArgs.
 */
using System;
using System.Windows.Forms;

public delegate void MouseEventCallback(object sender, EventArgs args);

public delegate void MouseUpDownEventCallback(object sender, MouseEventArgs args);
