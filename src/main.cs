/// <summary>
/// Shared enums for the game. ACHIEVEMENTS ends with ACHIEVEMENT_NUM, whose value equals the number
/// of members before it, 52, counting from market at 0 to multiplier3 at 51, so it stays one past
/// the last real achievement as long as new entries go before it.
/// </summary>
public enum ACHIEVEMENTS
{
	market, balloons1, balloons2, balloons3, kill1, kill2, kill3, kill4, headshot1,
	headshot2, headshot3, frag1, frag2, frag3, trapkill1, trapkill2, trapkill3, blownballons,
	transilvania, far_east, fantasy, gold, laser_sword, bazooka, dark_energy, nuke10, bosses10, 
	silvermedal, bronzemedal, world1_gold, world2_gold, world3_gold, played1, played2, played3, played4, played5,
	played6, played7, axe, uzi, lb_batman, lb_dragon, lb_fairy, lb_collector1, lb_collector2, lb_collector3,
	lb_collector4, lb_collector5, multiplier1, multiplier2, multiplier3,
    ACHIEVEMENT_NUM
}
public enum Android_GPU { generic, tegra, snapdragon, powervr }
/// <summary>
/// Trap passes its damageType from this enum to MSG_TrapDamage.
/// </summary>
public enum DamageType  { HIT, SMASH, CUT, SHOT, BURN }

/// <summary>
/// Member names match Facebook permission names, so ToString() on a member yields the permission
/// text.
/// </summary>
public enum FacebookPermissions
{
	user_about_me, user_activities, user_birthday, user_checkins, user_education_history, 
	user_events, user_groups, user_hometown, user_interests, user_likes, user_location, 
	user_notes, user_online_presence, user_photo_video_tags, user_photos, user_relationships, 
	user_relationship_details, user_religion_politics, user_status, user_videos, user_website,
	user_work_history, friends_about_me, friends_activities, friends_birthday, friends_checkins,
	friends_education_history, friends_events, friends_groups, friends_hometown, friends_interests,
	friends_likes, friends_location, friends_notes, friends_online_presence, friends_photo_video_tags,
	friends_photos, friends_relationships, friends_relationship_details, friends_religion_politics,
	friends_status, friends_videos, friends_website, friends_work_history,
	email, read_friendlists, read_insights, read_mailbox, read_requests, read_stream,
	xmpp_login, ads_management, create_event, manage_friendlists, manage_notifications, offline_access,
	publish_checkins, publish_stream, rsvp_event, sms, manage_pages
}
public enum FacebookPostType { Game, Score, Level, Achievement, Custom }   
	
/// <summary>
/// Members line up by position with Trap.ImmediateTrap, NONE at 0 through NUKE at 4, though
/// SUPER_DAMAGE is spelled SUPERDAMAGE here.
/// </summary>
public enum GAMEFX { NONE, AIR_STRIKE, FREEZE, SUPERDAMAGE, NUKE }
public enum GAMEMODES{ STORY, SURVIVAL }
public enum HookSide { LEFT, RIGHT, BOTH }

public enum MUNNYSPAWN { NONE, NonShooter, Shooter, BONUS_Time, BONUS_Health, BONUS_Coin, MALUS_Health, MALUS_Time, Jack, WEAPON } 
/// <summary>
/// Trap.OnTriggerEnter ignores any Cuttable whose type is WEAPON.
/// </summary>
public enum OBJECT_TYPE { CUTTABLE, BONUS, MALUS, BALLOON, WEAPON }

public enum REPORT_MODE { LEVEL_COMPLETE, PAUSE, GAME_OVER, TUTORIAL }

public enum Store_Tabs { WEAPONS_CUT, WEAPONS_GUN, WEAPONS_BEAM, TOOLS, COINS }

public enum TROPHY { NONE, GOLD, SILVER, BRONZE }
/// <summary>
/// Order matters wherever these values are used as indices or compared, so new tutorials are safest
/// appended at the end.
/// </summary>
public enum TUTORIALS
{ 
	TUT_SWIPE, TUT_BONUS, TUT_MALUS, 
	TUT_ATTACK, TUT_LEVELBONUS, TUT_BALLOON, TUT_TRAP, 
	TUT_GUN, TUT_BEAM, TUT_HEADSHOT, TUT_COMBO, TUT_BONUSCOMBO, 
	TUT_WEAPON, TUT_CHANGEWEAPON, TUT_JACK,
	TUT_BOSS1, TUT_BOSS2
}

public enum Touch_Type { SWIPE, TAP, TAPHOLD, DOUBLE, TOOL, COIN, NONE }

public enum UIModalTransitionStyle { CoverVertical , FlipHorizontal , CrossDissolve , PartialCurl }    
	
public enum WeaponSpawnRate { LOW, MEDIUM, HIGH }
