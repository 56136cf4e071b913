/*
 * Integer-valued enums for ad network queue order, native and banner ad network ids, analytics
 * choices, store platforms and AdMob banner sizes.
 */
#region AdNetwork Enum
public enum AdNetworkQueueType
{
	/// <summary>
	/// Values start at 1 here, so a zero default of this enum matches no named member.
	/// </summary>
	RoundRobin		= 1,
	Priority		= 2
}

public enum NativeAds
{
	ADMOBNATIVEAD 					= 27,
}

public enum AdNetworkTypeBanner
{
	ADMOBBANNER				 		= 28
}

public enum Analytics
{
	NoAnalytics = 0,
	Google = 16,
	Flurry = 17,
}
#endregion

#region Google Analytics Service Enum

public enum Platform
{
	Google 							= 41,
	Apple 							= 42,
	Amazon 							= 43
}

public enum CAAnalytics
{
	FireBaseAnalytics			 	= 1,
	GoogleAnalytics 			 	= 2,
	FlurryAnalytics 				= 3
}

public enum AdmobBannerSize
{
	Banner							= 1,
	MediumRectangle 				= 2,
	IABBanner 						= 3,
	Leaderboard 					= 4,
	SmartBanner 					= 5
}

#endregion
