/*
 * Declares only enumerations and string-constant structs, with no methods or state. Together they
 * give other code a fixed vocabulary of named integer values and string keys to compare, store or
 * pass around. Each enum member's integer comes from its position unless set explicitly.
 * Reordering, inserting or removing members can therefore change values that other code depends
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This struct only holds a const. Compile-time constants are substituted into the code that reads
/// them, so the struct is never instantiated to supply the value.
/// </summary>
public struct ConfigString
{
	public const string RateLater					= "";
}

public enum WStartPos
{
	/// <summary>
	/// Members without explicit values number from zero, so TOP is 0 and RIGHT is 3. Swapping their
	/// order changes what any cast or saved integer means.
	/// </summary>
	TOP,
	BOTTOM, 
	LEFT, 
	RIGHT
};

public enum ActionAfterFade
{
	NONE,
	REMOVE_COMPONENT,
	DISABLE_OBJECT,
	REMOVE_OBJECT,
	SET_POSITION,
	REMOVE_PARENT
};

public enum AxisType
{
	X,
	Y,
	Z
};

public enum WAnimation
{
	MOVE,
	FADE_MOVE,
	FADE,
}

public enum PopUpAnimate
{
	SLIDEDOWN,
	FADEIN,
}

public enum RotateType
{
	LEFT,
	RIGHT, 
}

public enum IronSourceBannerPosition
{
	/// <summary>
	/// placed at the top of the screen
	/// </summary>
	TOP = 1,
	/// <summary>
	/// placed at the bottom of the screen
	/// </summary>
	BOTTOM = 2
}

public enum RemoteKey
{
	/// <summary>
	/// Calling ToString on a member returns its exact identifier, so ShootDelay gives "ShootDelay".
	/// Renaming a member changes any string built from it.
	/// </summary>
	ConfigPath,
	DataPath,
	SongPath,
	LevelConfigPath,
	ShopConfigPath,
	AchievementConfigPath,
	Ad_DelayBeforeFirstFS,
	Ad_DelayBetweenFS,
	Ad_MaxGamesBetweenFS,
	Ad_DelayBetweenRVAndFS,
	RotationDatas,
	LevelDatas,
	ShopDatas,
	ThemeDatas,
	ShootDelay,
	ContinueCount,
	ContinueTimer,
	EarnCoinCount,
	EarnCoinByTime,
	ActiveVibrate,
	RandomShowMoreGold,
	EndGameMoreGold,
	NoAdsPrice,
	DefaultSoundVolume,
	DefaultMusicVolume,
	DefaultVibrate,
	ActiveAds,
	ContinueBonusTime,
	ForceUpdate,
	BulletSpeed,
}

public enum Income_Type
{
	IAP,
	PLAY,
	VIDEO,
	VIDEO_X2,
	ACHIEVEMENT,
	SHARE,
	SHARING,
	DAILY_GIFT,
	/// <summary>
	/// NONE is 8 because eight members precede it. A default or zero-initialised Income_Type is
	/// therefore IAP, not NONE.
	/// </summary>
	NONE,
	HOURLY_GIFT,
	COLLECT_DIAMOND,
	COLLECT_STARS,
}

public enum Buy_Type
{
	BALL,
	SONG,
	CONTINUE,
	LOCAL_SONG,
}

public enum FlatEffectType
{
	INGAME_GOLD,
	INGAME_MISTERY,
	RECEIVE_LIVE,
	RECEIVE_GOLD,
	RECEIVE_DIAMOND,
}

public enum LOCATION_NAME
{
	POPUP_CLOSE,
	HOME,
	SETTINGS,
	ACHIEVEMENT,
	SHOP,
	LEADERBOARD,
	FREE_GIFT,
	BALL_LIST,
	PREPARE_GAME,
	RESULT_GAME,
	CONTINUE_GAME,
	TIPS,
	DAILY_GIFT,
	LANGUAGE_SELECTION,
	SELECT_LOCALSONG,
	RATE_US,
	ACHIEVEMENT_POPUP,
	CREDIT,
	LOADING_GAME,
	DOWNLOAD_SONG,
	PLAY_GAME,
	UNLOCK_PUSH_SONG,
}

public struct ButtonString
{
	/// <summary>
	/// Each value equals its constant's own name, so home_play holds "home_play". Editing one side
	/// alone makes the two differ.
	/// </summary>
	public const string home_play = "home_play";
	public const string home_shop = "home_shop";
	public const string home_gift = "home_gift";
	public const string home_rank = "home_rank";
	public const string home_no_ads = "home_no_ads";
	public const string home_setting = "home_setting";
	public const string continue_play = "continue_play";
	public const string continue_nothanks = "continue_nothanks";
	public const string endgame_replay = "endgame_replay";
	public const string endgame_share = "endgame_share";
	public const string endgame_x2gold = "endgame_x2gold";
	public const string endgame_nextlevel = "endgame_nextlevel";
	public const string endgame_home = "endgame_home";
	public const string endgame_no_ads = "endgame_no_ads";
	public const string endgame_more_gold = "endgame_more_gold";
	public const string endgame_buy_cannon = "endgame_buy_cannon";
	public const string earn_gold_x2 = "earn_gold_x2";
	public const string earn_gold_claim = "earn_gold_claim";
	public const string rate_us = "rate_us";
	public const string more_gold = "more_gold";
}

public enum Language
{
	/// <summary>
	/// English is 0, so it is the value an unset Language field holds.
	/// </summary>
	English,
	Spanish,
	French,
	German,
	Korean,
	Russian,
	Japanese,
	Portuguese,
	Vietnamese,
	Indonesian,
	ChineseSimplified,
	ChineseTraditional
}

public enum User_Property
{
	ab,
	bannerads_click,
	bannerads_show,
	ccol,
	cown,
	fullads_click,
	fullads_finish,
	fullads_show,
	iapltv,
	lvl,
	play_time,
	scol,
	screen,
	session,
	session_duration,
	song_buy,
	song_end,
	song_start,
	sown,
	total_time,
	uid,
	videoads_click,
	videoads_finish,
	videoads_show,
}

public enum SONG_PLAY_COST
{
	/// <summary>
	/// None is 0, so a default SONG_PLAY_COST is None.
	/// </summary>
	None,
	Diamonds,
	RewardVideo,
	Live,
	Free,
}

public enum DataType
{
	/// <summary>
	/// Gold is 0 and IsAdsOn is 14. Inserting a member anywhere before the end shifts every later
	/// value by one.
	/// </summary>
	Gold,
	SoundVolume,
	MusicVolume,
	Vibrate,
	CurrentLevel,
	CurrentScore,
	MaxScore,
	CurrentCannon,
	UnlockedSong,
	UnlockedTheme,
	UnlockedCannon,
	EarnCoinByTime,
	Language,
	ActiveVibrate,
	IsAdsOn,
}


public enum SONG_STATUS
{
	song_fail,
	song_start,
	song_end,
	song_retry,
	song_revival,
	song_result
}

public enum NoticeMessageId
{
	NONE,
	NOT_ENOUGH_GOLD,
	NOT_ENOUGH_LIVE,
	UNLOCK_SONG,
	NOT_AVAIABLE,
	REWARD_VIDEO_UNAVAILABLE,
	FAILED_LOAD_FOLDER,
	FAILED_LOAD_FILE
}

public enum VIDEOREWARD
{
	BUY_ITEM,
	CONTINUE,
	X2_GOLD,
	MORE_GOLD,
	SKIPABLE,
	SKIPABLE_ENDGAME,
}

public enum Currency
{
	/// <summary>
	/// NONE is 0, so an unset Currency reads as NONE.
	/// </summary>
	NONE, 
	GOLD, 
	DIAMOND,
	LIVE,
	ADS,
	USD,
	LIVE24H,
	ROAD,
	SONG,
	CANNON,
	NOADS,
	VIP,
	AV,
	COMING_SOON,
	THEME,
	LEVEL,
};

public enum SoundKey
{
	WOOD_BREAK,
	DIE,
	SHOOT,
	BOMB_EXPLOSION,
	CANNON_EXPLOSION,
	BOMB_TIMER,
	BOUNCING,
	CLICK,
	DEFEAT,
	LEVEL_UP,
	UNLOCK,
	GOLD,
	CONTINUE_TIMER,
	BUY,
	COINS,
}
