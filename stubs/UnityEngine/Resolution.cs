// Stand-in for UnityEngine.Resolution (Unity engine): a screen mode's size and refresh rate.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public Resolution(int _width, int _height, int _refreshRate)
        {
            width = _width;
            height = _height;
            refreshRate = _refreshRate;
        }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }
}
