// Stand-in for Android.Opengl (Mono.Android): GLES20 entry points and GLSurfaceView; the host has no GPU, so GL calls draw nothing and the view keeps its renderer and settings.
using System;
using Android.Runtime;

namespace Android.Opengl
{
    public enum Rendermode
    {
        Continuously = 1,
    }

    public static partial class GLES20
    {
        public const int GlDepthBufferBit = 0x00000100;
        public const int GlColorBufferBit = 0x00004000;

        public static void GlClear(int mask)
        {
        }

        public static void GlClearColor(float red, float green, float blue, float alpha)
        {
        }

        public static void GlViewport(int x, int y, int width, int height)
        {
        }
    }

    public partial class GLSurfaceView : Android.Views.SurfaceView
    {
        public GLSurfaceView(Android.Content.Context context) : base(context)
        {
        }

        public GLSurfaceView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected GLSurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool PreserveEGLContextOnPause { get; set; }

        public virtual Rendermode RenderMode { get; set; } = Rendermode.Continuously;

        public IRenderer Renderer { get; private set; }

        public int EGLContextClientVersion { get; private set; }

        public bool IsPaused { get; private set; }

        public virtual void SetEGLConfigChooser(int redSize, int greenSize, int blueSize, int alphaSize, int depthSize, int stencilSize)
        {
        }

        public virtual void SetEGLContextClientVersion(int version) => EGLContextClientVersion = version;

        public virtual void SetRenderer(IRenderer renderer) => Renderer = renderer;

        public virtual void OnPause() => IsPaused = true;

        public virtual void OnResume() => IsPaused = false;

        public partial interface IRenderer : IJavaObject
        {
            void OnDrawFrame(Javax.Microedition.Khronos.Opengles.IGL10 gl);

            void OnSurfaceChanged(Javax.Microedition.Khronos.Opengles.IGL10 gl, int width, int height);

            void OnSurfaceCreated(Javax.Microedition.Khronos.Opengles.IGL10 gl, Javax.Microedition.Khronos.Egl.EGLConfig config);
        }
    }
}
