// Stand-in for the device camera (UnityEngine.WebCamTexture): it gives plain blank frames,
// 16x16 until Play starts it and 640x480 while it plays.
namespace UnityEngine
{
    /// <summary>The device camera as a texture.</summary>
    public class WebCamTexture : Texture
    {
        private bool playing;

        public int videoRotationAngle
        {
            get { return 0; }
        }

        public override int width
        {
            get { return playing ? 640 : 16; }
        }

        public override int height
        {
            get { return playing ? 480 : 16; }
        }

        public void Play()
        {
            playing = true;
        }

        public Color[] GetPixels()
        {
            Color[] pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.black;
            }
            return pixels;
        }
    }
}
