/*
 * Frame data made of three floats: progress, time and duration.
 */
namespace Utils
{
	public struct FrameInfo
	{
        public float progress;
        public float time;
        public float duration;
    }
}
