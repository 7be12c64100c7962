/*
 * Shows an ARCore camera view where the user places one virtual box on a detected surface, steps
 * through the box sizes passed in the starting intent, and returns the chosen size. OnCreate reads
 * the volume list, opens the ARCore session and builds one ObjectRenderer per volume. OnTouch runs
 * on the UI thread and handles the overlay's plus, minus and done buttons. Single taps are queued
 * for OnDrawFrame on the GL thread, which hit-tests them against planes, keeps at most one anchor
 * and draws the model picked by CurrentBoxSize there. Done returns the selected volume with
 * Result.Ok; a setup failure returns Result.Canceled.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Opengl;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Google.AR.Core;
using Google.AR.Core.Exceptions;
using Java.Lang;
using Smartphone.App.Android.UI.Ar;
using Smartphone.App.Android.UI.Ar.Rendering;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Camera = Android.Hardware.Camera;
using System.IO;
using Android.Graphics;
using Console = System.Console;

namespace Smartphone.App.Android.UI.Activities
{
    /// <summary>
    /// Because orientation and screen-size changes are declared as handled here, Android does not
    /// recreate the activity on rotation, so the session, GL surface and anchor survive.
    /// </summary>
    [Activity(Label = "ARActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Locked, Theme = "@style/Theme.AppCompat.NoActionBar")]
    public class ARActivity : AppCompatActivity, global::Android.Opengl.GLSurfaceView.IRenderer, View.IOnTouchListener
    {
        /// <summary>
        /// Fills the camera texture that ARCore writes into; its texture id is handed to the
        /// session in OnSurfaceCreated.
        /// </summary>
        private BackgroundRenderer mBackgroundRenderer = new BackgroundRenderer();
        /// <summary>
        /// Holds one renderer per entry of _volumeList, in the same order, so CurrentBoxSize
        /// indexes both lists.
        /// </summary>
        private List<ObjectRenderer> mVirtualObjectList = new List<ObjectRenderer>();
        private PlaneRenderer mPlaneRenderer = new PlaneRenderer();
        private PointCloudRenderer mPointCloud = new PointCloudRenderer();


        // Tap handling and UI.
        private ConcurrentQueue<MotionEvent> mQueuedSingleTaps = new ConcurrentQueue<MotionEvent>();
        /// <summary>
        /// Holds at most one anchor: a new plane tap detaches and replaces the existing one in
        /// OnDrawFrame.
        /// </summary>
        private List<Anchor> mAnchors = new List<Anchor>();

        const string TAG = nameof(ARActivity);

        /// <summary>
        /// These three hint texts are resolved once in OnCreate, and OnDrawFrame picks one of them
        /// for the overlay's bottom text on every frame.
        /// </summary>
        private string _detectingText;
        private string _tapText;
        private string _boxChangeText;

        /// <summary>
        /// Index of the selected volume and renderer. The plus and minus handlers keep it within 0
        /// to the renderer count minus one, and its default of 0 selects the first volume.
        /// </summary>
        public int CurrentBoxSize { get; set; }

        ArBoxOverlayView mSurfaceView;
        Config mDefaultConfig;
        Session mSession;
        private GestureDetector mGestureDetector;
        private DisplayRotationHelper mDisplayRotationHelper;
        private IList<VolumeParcelable> _volumeList;
        private bool _boxTouched;
        /// <summary>
        /// Reused 4x4 buffer that receives the anchor pose each frame. Being static, it is shared
        /// by every instance of the activity.
        /// </summary>
        private static float[] mAnchorMatrix = new float[16];

        /// <summary>
        /// Each failure path shows a message, sets Result.Canceled with the incoming intent, calls
        /// Finish and returns, so the later setup steps never run without a session.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Intent is null)
            {
                return;
            }

            var notificationService = ServiceRegistry.RequestService<INotificationService>();

            // A missing "volumeOptions" extra ends the activity, because there would be no sizes
            // to show or return.
            if (Intent.GetParcelableArrayListExtra("volumeOptions") is null)
            {
                var errorMessage = LocaleHelper.GetMessage(
                    new List<DynamicControlMessage>
                    {
                        new DynamicControlMessage
                        {
                            Caption = "No options", Message = "No volume options found"
                        },
                    }
                );

                notificationService.ShowMessage(errorMessage,
                DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), default, default, default);

                SetResult(Result.Canceled, Intent);
                Finish();

                return;
            }

            // OfType drops any entry that is not a VolumeParcelable and keeps the order of the
            // rest, and that order decides which size each CurrentBoxSize value selects.
            _volumeList = Intent.GetParcelableArrayListExtra("volumeOptions").OfType<VolumeParcelable>().ToArray();

            _detectingText = DynamicControlHelpers.CurrentLabel(AppMessages.ArDetectingSurface);
            _tapText = DynamicControlHelpers.CurrentLabel(AppMessages.ArTapContent);
            _boxChangeText = DynamicControlHelpers.CurrentLabel(AppMessages.ArBoxChange);

            SetContentView(Resource.Layout.ar_layout);

            // UI elements.
            mSurfaceView = FindViewById<ArBoxOverlayView>(Resource.Id.surfaceview);

            // Stays null only if both the rotation helper and the session were created without an
            // exception.
            string displayError = null;

            // Initialize AR session.
            try
            {
                mDisplayRotationHelper = new DisplayRotationHelper(this);
                mSession = new Session(this);
            }
            catch (LinkageError)
            {
                displayError = "This device does not support AR";
            }
            catch (UnavailableArcoreNotInstalledException)
            {
                displayError = "Please install ARCore";
            }
            catch (UnavailableApkTooOldException)
            {
                displayError = "Please update ARCore";
            }
            catch (UnavailableSdkTooOldException)
            {
                displayError = "Please update this app";
            }
            catch (Java.Lang.Exception)
            {
                displayError = "This device does not support AR";
            }
            // Each ARCore failure caught above ends up here with its own text.
            if (displayError != null)
            {
                var errorMessage = LocaleHelper.GetMessage(
                    new List<DynamicControlMessage>
                    {
                        new DynamicControlMessage
                        {
                            Caption = "Error", Message = displayError
                        }
                    }
                );

                notificationService.ShowMessage(errorMessage,
                DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), default, default, default);

                SetResult(Result.Canceled, Intent);
                Finish();
                return;
            }

            mDefaultConfig = new Config(mSession);
            // Even when a session exists, a default configuration that this device cannot run ends
            // the activity in the same way.
            if (!mSession.IsSupported(mDefaultConfig))
            {
                // Mark a runtime error
                var errorMessage = LocaleHelper.GetMessage(
                   new List<DynamicControlMessage>
                   {
                        new DynamicControlMessage
                        {
                            Caption = "Error", Message = "This device does not support AR"
                        }
                   }
               );

                notificationService.ShowMessage(errorMessage,
                DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), default, default, default);

                SetResult(Result.Canceled, Intent);
                Finish();
                return;
            }

            // Set up tap listener.
            mGestureDetector = new GestureDetector(this, new SimpleTapGestureDetector
            {
                SingleTapUpHandler = arg =>
                {
                    // The tap is not handled here on the UI thread; it is queued for OnDrawFrame,
                    // which owns the session and the anchors.
                    onSingleTap(arg);
                    return true;
                },
                DownHandler = arg =>
                {
                    // Returning true on down lets the detector claim the gesture, and OnTouch
                    // returns that result, so the view keeps receiving the rest of the gesture,
                    // including the Up event the buttons rely on.
                    return true;
                }
            });

            // The activity handles touches itself: buttons first in OnTouch, then the gesture
            // detector.
            mSurfaceView.SetOnTouchListener(this);

            // Set up renderer.
            mSurfaceView.PreserveEGLContextOnPause = true;
            // OpenGL ES 2 context with 8 bits per RGBA channel, a 16-bit depth buffer and no
            // stencil buffer.
            mSurfaceView.SetEGLContextClientVersion(2);
            mSurfaceView.SetEGLConfigChooser(8, 8, 8, 8, 16, 0); // Alpha used for plane blending.
            mSurfaceView.SetRenderer(this);
            // Continuous mode makes OnDrawFrame run every frame, so ARCore is updated and the view
            // redrawn without explicit render requests.
            mSurfaceView.RenderMode = Rendermode.Continuously;
            mSurfaceView.BottomText = _detectingText;
            
            foreach (var volume in _volumeList)
            {
                // Only the CPU side is built here; GL resources for each renderer are created
                // later on the GL thread in OnSurfaceCreated.
                mVirtualObjectList.Add(new ObjectRenderer(volume));
            }
        }

        /// <summary>
        /// Returns the volume at CurrentBoxSize. For example, with three sizes and two plus taps,
        /// the third volume goes back with Result.Ok.
        /// </summary>
        void GLSurfaceViewOnOnClose()
        {
            var result = new Intent();
            var volume = _volumeList[CurrentBoxSize];
            result.PutExtra("volume", volume);
            SetResult(Result.Ok, result);
            Finish();
        }
        void GLSurfaceViewOnOnMinusTapped()
        {
            // Stops at the first size: at 0, further minus taps change nothing.
            if (CurrentBoxSize > 0)
            {
                CurrentBoxSize--;
            }
        }

        void GLSurfaceViewOnOnPlusTapped()
        {
            // Stops at the last size. For example, with three renderers, a plus tap at 2 changes
            // nothing.
            if (CurrentBoxSize < mVirtualObjectList.Count - 1)
            {
                CurrentBoxSize++;
            }
        }

        /// <summary>
        /// The session and the GL view resume only after camera permission is granted; otherwise
        /// permission is requested and the answer arrives in OnRequestPermissionsResult.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.Camera) == global::Android.Content.PM.Permission.Granted)
            {
                if (mSession != null)
                {
                    mSession.Resume();
                }

                mSurfaceView.OnResume();
                mDisplayRotationHelper.OnResume();
            }
            else
            {
               // Request code 0 is not checked by OnRequestPermissionsResult, which looks only at
               // the current permission state.
               ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.Camera }, 0);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Pauses in the reverse order of OnResume: rotation tracking and the GL view stop
            // before the session is paused.
            mDisplayRotationHelper.OnPause();
            mSurfaceView.OnPause();

            if (mSession != null)
            {
                mSession.Pause();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
                [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // The permission state is read again rather than taken from grantResults. If it is
            // still denied, a message is shown and the activity finishes without setting a result.
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.Camera) != global::Android.Content.PM.Permission.Granted)
            {
                var notificationService = ServiceRegistry.RequestService<INotificationService>();
                var errorMessage = LocaleHelper.GetMessage(
                    new List<DynamicControlMessage>
                    {
                        new DynamicControlMessage
                        {
                            Caption = "Permission error", Message = "Camera permission is needed to run this application"
                        }
                    });

                notificationService.ShowMessage(errorMessage,
                    DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), default, default, default);

                Finish();
            }
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            // The keep-screen-on flag is added when focus is gained and is not cleared here when
            // focus is lost.
            if (hasFocus)
            {
                // Keep the screen on while the AR view has focus.
                Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            }
        }

        private void onSingleTap(MotionEvent e)
        {
            // Caps the backlog at 16 taps and drops any tap beyond that. Because OnDrawFrame takes
            // one tap per frame, a burst of taps is handled over several frames.
            if (mQueuedSingleTaps.Count < 16)
                mQueuedSingleTaps.Enqueue(e);
        }

        /// <summary>
        /// Runs on the GL thread each time the surface is created, so textures, shaders and models
        /// are built in the new GL context here.
        /// </summary>
        public void OnSurfaceCreated(Javax.Microedition.Khronos.Opengles.IGL10 gl,
            Javax.Microedition.Khronos.Egl.EGLConfig config)
        {
            GLES20.GlClearColor(0.1f, 0.1f, 0.1f, 1.0f);

            // Create the texture and pass it to ARCore session to be filled during update().
            mBackgroundRenderer.CreateOnGlThread(this);

            if (mSession != null)
            {
                // Links the session to the background texture so that Session.Update fills it with
                // the camera image.
                mSession.SetCameraTextureName(mBackgroundRenderer.TextureId);
            }

            // Prepare the other rendering objects.
            try
            {
                // The index is passed on to each renderer. Since the try wraps the whole loop, an
                // IOException on one object stops the loop and later objects are not created.
                for (var i = 0; i < mVirtualObjectList.Count; i++)
                {
                    mVirtualObjectList[i].CreateOnGlThread(this, i);
                    mVirtualObjectList[i].setMaterialProperties(0.0f, 3.5f, 1.0f, 6.0f);
                }
            }
            catch (Java.IO.IOException)
            {
                global::Android.Util.Log.Error(TAG, "Failed to read obj file");
            }
            try
            {
                mPlaneRenderer.CreateOnGlThread(this, "trigrid.png");
            }
            catch (Java.IO.IOException)
            {
                global::Android.Util.Log.Error(TAG, "Failed to read plane texture");
            }
            mPointCloud.CreateOnGlThread(this);
        }

        public void OnSurfaceChanged(Javax.Microedition.Khronos.Opengles.IGL10 gl, int width, int height)
        {
            mDisplayRotationHelper.OnSurfaceChanged(width, height);
            // The viewport covers the whole surface, and the rotation helper records the size so
            // the session can be updated in OnDrawFrame.
            GLES20.GlViewport(0, 0, width, height);
        }

        /// <summary>
        /// Runs once per frame on the GL thread. It updates the session, handles at most one queued
        /// tap, draws the camera image, points, planes and the anchored box, then picks the hint
        /// text. Any exception is logged instead of stopping the GL thread.
        /// </summary>
        public void OnDrawFrame(Javax.Microedition.Khronos.Opengles.IGL10 gl)
        {

            // Clear screen to notify driver it should not load any pixels from previous frame.
            GLES20.GlClear(GLES20.GlColorBufferBit | GLES20.GlDepthBufferBit);

            if (mSession == null)
            {
                // Without a session only the cleared screen is shown.
                return;
            }
            // Notify ARCore session that the view size changed so that the perspective matrix and
            // the video background can be properly adjusted.
            mDisplayRotationHelper.UpdateSessionIfNeeded(mSession);

            // Everything that touches ARCore in a frame sits in this try block.
            try
            {

                // Obtain the current frame from ARSession. When the configuration is set to
                // UpdateMode.BLOCKING (it is by default), this will throttle the rendering to the
                // camera framerate.
                Frame frame = mSession.Update();
                var camera = frame.Camera;

                // Handle taps. Handling only one tap per frame, as taps are usually low frequency
                // compared to frame rate.
                MotionEvent tap = null;
                // Only one tap is taken per frame, and a tap taken while the camera is not
                // tracking is dropped rather than queued again.
                mQueuedSingleTaps.TryDequeue(out tap);
                if (tap != null && camera.TrackingState == TrackingState.Tracking)
                {
                    // Hits come nearest first, so breaking on the first plane hit keeps the
                    // closest surface.
                    foreach (var hit in frame.HitTest(tap))
                    {
                        var trackable = hit.Trackable;
                        // Check if any plane was hit, and if it was hit inside the plane polygon

                        if (trackable is Plane && ((Plane) trackable).IsPoseInPolygon(hit.HitPose))
                        {
                            // OnTouch sets the button flags before the gesture detector queues the
                            // same tap, so a button press is seen here. The flags are cleared and
                            // no anchor is placed.
                            if (mSurfaceView.ButtonTouched)
                            {
                                ClearButtonTouched();

                                break;
                            }

                            // Cap the number of objects created. This avoids overloading both the
                            // rendering system and ARCore.
                            if (mAnchors.Count == 1)
                            {
                                // Detaching tells ARCore to stop tracking the old anchor before
                                // the new one takes its place, so the count goes from 1 to 0 to 1.
                                mAnchors[0].Detach();
                                mAnchors.RemoveAt(0);
                            }

                            // Adding an Anchor tells ARCore that it should track this position in
                            // space. This anchor is created on the Plane to place the 3d model
                            // in the correct position relative both to the world and to the plane.
                            mAnchors.Add(hit.CreateAnchor());

                            // Hits are sorted by depth. Consider only closest hit on a plane.
                            break;
                        }
                        else
                        {
                            // A hit on something other than a plane, or outside a plane's polygon,
                            // still clears the button flags, and the loop goes on to the next hit.
                            if (mSurfaceView.ButtonTouched)
                            {
                                ClearButtonTouched();

                            }
                        }
                    }
                }

                // Draw background.
                mBackgroundRenderer.Draw(frame);

                // If not tracking, don't draw 3d objects.
                if (camera.TrackingState == TrackingState.Paused)
                {
                    // The camera image is already drawn, so while tracking is paused the live feed
                    // shows without points, planes or the box.
                    return;
                }

                // Get projection matrix.
                float[] projmtx = new float[16];
                // Near and far clip planes of 0.1 and 100 set the depth range drawn by every
                // renderer below.
                camera.GetProjectionMatrix(projmtx, 0, 0.1f, 100.0f);

                // Get camera matrix and draw.
                float[] viewmtx = new float[16];
                camera.GetViewMatrix(viewmtx, 0);

                // Compute lighting from average intensity of the image.
                float lightIntensity = frame.LightEstimate.PixelIntensity;

                // Visualize tracked points.
                var pointCloud =  frame.AcquirePointCloud();
                mPointCloud.Update(pointCloud);
                mPointCloud.Draw(camera.DisplayOrientedPose, viewmtx, projmtx);

                // Be sure to release the point cloud point so that it can be garbage-collected
                // by the Java virtual machine.
                pointCloud.Release();
                // Check if we detected at least one plane. If so, hide the loading message.

                var visiblePlanes = new List<Plane>(); 
                // Every Plane the session reports is collected without filtering by tracking
                // state, and this count decides whether the detecting hint is shown.
                foreach (var plane in mSession.GetAllTrackables(Java.Lang.Class.FromType(typeof(Plane))))
                {
                    visiblePlanes.Add(plane as Plane);

                }

                // Visualize planes.
                mPlaneRenderer.DrawPlanes(visiblePlanes, camera.DisplayOrientedPose, projmtx);

                // Visualize anchors created by touch.
                float scaleFactor = 1.0f;
                foreach (var anchor in mAnchors)
                {
                    // An anchor that is not currently tracked is skipped and is neither drawn nor
                    // used to change the hint.
                    if (anchor.TrackingState != TrackingState.Tracking)
                    {
                        continue;
                    }

                    // Get the current combined pose of an Anchor and Plane in world space. The Anchor
                    // and Plane poses are updated during calls to session.update() as ARCore refines
                    // its estimate of the world.
                    anchor.Pose.ToMatrix(mAnchorMatrix, 0);

                    // Update and draw the model
                    mVirtualObjectList[CurrentBoxSize].updateModelMatrix(mAnchorMatrix, scaleFactor);
                    // The renderer is chosen by CurrentBoxSize on each frame, so a plus or minus
                    // tap swaps the model at the same anchor on the next frame.
                    mVirtualObjectList[CurrentBoxSize].Draw(viewmtx, projmtx, lightIntensity);

                    mSurfaceView.BottomText = _boxChangeText;
                }

                // The checks below override the box-change text. With no planes the detecting hint
                // wins; with planes but no anchor the tap hint shows; with an anchor the text set
                // in the loop stays.
                if (visiblePlanes.Count == 0)
                {
                    mSurfaceView.BottomText = _detectingText;
                }
                else if (mAnchors.Count == 0)
                {
                    mSurfaceView.BottomText = _tapText;
                }

            }
            catch (System.Exception ex)
            {
                // Avoid crashing the application due to unhandled exceptions.
                global::Android.Util.Log.Error(TAG, "Exception on the OpenGL thread", ex);
            }
        }

        /// <summary>
        /// Resets all three button flags so the next tap on a button acts again.
        /// </summary>
        private void ClearButtonTouched()
        {
            mSurfaceView.PlusTapped = false;
            mSurfaceView.MinusTapped = false;
            mSurfaceView.DoneTapped = false;
        }

        /// <summary>
        /// Buttons react on Up only. The event is then passed to the gesture detector, so the same
        /// touch can also queue a tap for OnDrawFrame.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (e != null)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:

                        break;
                    case MotionEventActions.Up:
                        // Each flag makes a button act once. For example, two plus taps in a row
                        // change the size only once, unless OnDrawFrame cleared the flags after
                        // the first tap or another button was tapped in between.
                        if (mSurfaceView.IsPlusTapped(e))
                        {
                            if (!mSurfaceView.PlusTapped)
                            {

                                GLSurfaceViewOnOnPlusTapped();

                                mSurfaceView.PlusTapped = true;
                                mSurfaceView.MinusTapped = false;
                                mSurfaceView.DoneTapped = false;

                            }
                   
                        }
                        else if(mSurfaceView.IsMinusTapped(e))
                        {
                            if (!mSurfaceView.MinusTapped)
                            {
                                GLSurfaceViewOnOnMinusTapped();

                                mSurfaceView.MinusTapped = true;
                                mSurfaceView.PlusTapped = false;
                                mSurfaceView.DoneTapped = false;
                            }
                        }
                        else if (mSurfaceView.IsDoneTapped(e))
                        {
                            if (!mSurfaceView.DoneTapped)
                            {
                                // Finishes the activity with the selected volume, so the remaining
                                // flag updates only affect a view that is closing.
                                GLSurfaceViewOnOnClose();

                                mSurfaceView.DoneTapped = true;
                                mSurfaceView.PlusTapped = false;
                                mSurfaceView.MinusTapped = false;
                            }

                        }
            

                        break;

                    case MotionEventActions.Move:
                        break;
                    default:
                        break;
                }

            }
            // This result is the value OnTouch returns to the view.
            return mGestureDetector.OnTouchEvent(e);
        }

    }
}
