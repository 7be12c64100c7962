namespace Smartphone.App.Android.UI.Activities;

using System;
using global::Android.Views;

/// <summary>
/// With a handler unset, its callback returns false. The gesture detector then treats the event as
/// not consumed.
/// </summary>
internal class SimpleTapGestureDetector : GestureDetector.SimpleOnGestureListener {
  /// <summary>
  /// Called whenever a single tap up occurs
  /// </summary>
  public Func<MotionEvent?, bool>?    SingleTapUpHandler { get; set; }
  /// <summary>
  /// Called whenever a single tap up occurs
  /// </summary>
  public override bool OnSingleTapUp(MotionEvent? e) => SingleTapUpHandler?.Invoke(e) ?? false;

  /// <summary>
  /// Called whenever a single down tap
  /// </summary>
  public Func<MotionEvent?, bool>?    DownHandler { get; set; }

  /// <summary>
  /// Called whenever a single down tap occurs
  /// </summary>
  public override bool OnDown(MotionEvent? e) => DownHandler?.Invoke(e) ?? false;

}
