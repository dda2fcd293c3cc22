/*
 * Sent on GlobalEvents by the banner's adaptor: a banner has loaded and shows, so many pixels high,
 * or the banner was taken away.
 */
using Sticky.Utils;

public class BannerLoadedEvent : IEvent
{
	public BannerLoadedEvent(float height)
	{
		Height = height;
	}

	public float Height { get; private set; }
}

public class BannerClosedEvent : IEvent
{
}
