/*
 * Holds one drawable element's height and an optional draw callback; Render hands the page canvas
 * and vertical offset to that callback, and does nothing when only a height was given.
 */
using System;
using Android.Graphics;

namespace Smartphone.App.Android.Business.Providers
{
  public class ControlRender
  {
    public int Height { get; private set; }

    public bool SameLine { get; set; }

    private Action<Canvas, int> _render;

    public ControlRender(int height)
    {
      Height = height;
    }

    public ControlRender(Action<Canvas, int> render, int height, bool sameLine = false) : this(height)
    {
      _render = render;
      SameLine = sameLine;
    }

    public void Render(Canvas page, int yOffset)
    {
      _render?.Invoke(page, yOffset);
    }
  }
}
