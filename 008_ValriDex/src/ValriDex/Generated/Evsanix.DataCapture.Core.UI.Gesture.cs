using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Core.UI.Gesture {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.gesture']/interface[@name='ZoomGesture']"
	[Register ("com/evsanix/datacapture/core/ui/gesture/ZoomGesture", "", "Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureInvoker")]
	public partial interface IZoomGesture : IJavaObject, IJavaPeerable {
		[Register ("addListener", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGestureListener;)V", "GetAddListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_Handler:Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureInvoker, ValriDex")]
		void AddListener (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener listener);

		[Register ("removeListener", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGestureListener;)V", "GetRemoveListener_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGestureListener_Handler:Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureInvoker, ValriDex")]
		void RemoveListener (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListener listener);

		[Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler:Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureInvoker, ValriDex")]
		string ToJson ();

		[Register ("triggerZoomIn", "()V", "GetTriggerZoomInHandler:Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureInvoker, ValriDex")]
		void TriggerZoomIn ();

		[Register ("triggerZoomOut", "()V", "GetTriggerZoomOutHandler:Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureInvoker, ValriDex")]
		void TriggerZoomOut ();

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.evsanix.datacapture.core.ui.gesture']/interface[@name='ZoomGestureListener']"
	[Register ("com/evsanix/datacapture/core/ui/gesture/ZoomGestureListener", "", "Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListenerInvoker")]
	public partial interface IZoomGestureListener : IJavaObject, IJavaPeerable {
		[Register ("onZoomInGesture", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGesture;)V", "GetOnZoomInGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_Handler:Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListenerInvoker, ValriDex")]
		void OnZoomInGesture (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture zoomGesture);

		[Register ("onZoomOutGesture", "(Lcom/evsanix/datacapture/core/ui/gesture/ZoomGesture;)V", "GetOnZoomOutGesture_Lcom_evsanix_datacapture_core_ui_gesture_ZoomGesture_Handler:Evsanix.DataCapture.Core.UI.Gesture.IZoomGestureListenerInvoker, ValriDex")]
		void OnZoomOutGesture (global::Evsanix.DataCapture.Core.UI.Gesture.IZoomGesture zoomGesture);

	}
}
