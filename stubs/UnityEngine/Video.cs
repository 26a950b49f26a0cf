// Stand-in for the Unity engine's video player: no video is decoded; time grows with the frames
// once playing.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length = 5.0;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public double time;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare() { isPrepared = clip != null; }
        public void Play() { isPlaying = true; }

        void Update()
        {
            if (isPlaying)
                time += Time.deltaTime;
        }
    }
}
