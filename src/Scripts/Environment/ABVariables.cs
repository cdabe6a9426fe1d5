/*
 * Declares the game's tunable values as static readonly fields, each holding one ABVariableBool,
 * ABVariableInt, ABVariableFloat, ABVariableString or ABVariableArrayString object. The static
 * constructor builds every object from a dotted key string plus a default value. C# runs that
 * constructor once, on the first access to any static member of ABVariables, so callers never see
 * the fields half-built. An exception thrown during it makes every later access fail with
 * TypeInitializationException. Some settings are arrays indexed by star tier, price tier or
 * lineage. Others are dictionaries keyed by achievement id or by product variant word.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------------------------------------------------
// 3 Things you need to do to make an ABVariable
//
// 1. Declare the new ABVariable (1 line)
//
//    public static readonly ABVariableBool MY_GIANT_BOOL_VARIABLE;
//
// 2. Set the default value in the static initializer (2-3 lines)
//
//    MY_GIANT_BOOL_VARIABLE = new ABVariableBool("MyABTestString", true);
//
// 3. Create the role on our backend (The CPO or I can help you with this)
//
//-------------------------------------------------------------------------------------------------

public partial class ABVariables
{
    //-------------------------------------------------------------------------------
    // Globals
    //-------------------------------------------------------------------------------
    public static readonly ABVariableBool LEANPLUM_METRICS_ENABLED;
    /// <summary>
    /// Like its neighbours, this field has no initializer, so it is null until the static
    /// constructor assigns it. A field declared here but never assigned there stays null for the
    /// whole run, and C# only lets a static readonly field be assigned inside the type's own static
    /// constructor.
    /// </summary>
    public static readonly ABVariableString LEANPLUM_DISABLED_EVENTS;
    /// <summary>
    /// The two sampling thresholds are separate ints, one per metrics channel, so each is read and
    /// overridden on its own key. Both default to 100.
    /// </summary>
    public static readonly ABVariableInt RANDOM_SAMPLING_THRESHOLD_LEANPLUM;
    public static readonly ABVariableInt RANDOM_SAMPLING_THRESHOLD_GCMETRICS;

    public static readonly ABVariableString CROSS_PROMO_VERSION;
    /// <summary>
    /// This is the only ABVariableArrayString in the class. Its default is a real string array,
    /// whereas the other list-like settings here are single ABVariableString values joined with
    /// pipes or commas.
    /// </summary>
    public static readonly ABVariableArrayString CROSS_PROMO_CAMPAIGN_WATERFALL;

    /// <summary>
    /// Each achievement reward array holds five entries. Index 0 reads the OneStarReward key and
    /// index 4 the FiveStarReward key, so a star count s is found at index s - 1.
    /// </summary>
    public static readonly ABVariableInt[] ACHIEVEMENT_REWARDS_EASY_A;
    public static readonly ABVariableInt[] ACHIEVEMENT_REWARDS_MEDIUM_A;
    public static readonly ABVariableInt[] ACHIEVEMENT_REWARDS_HARD_A;
    /// <summary>
    /// The B arrays have the same five-slot, one-to-five-star layout as the A arrays, but read keys
    /// under the Achievements.SpaceEasy, SpaceMedium and SpaceHard prefixes.
    /// </summary>
    public static readonly ABVariableInt[] ACHIEVEMENT_REWARDS_EASY_B;
    public static readonly ABVariableInt[] ACHIEVEMENT_REWARDS_MEDIUM_B;
    public static readonly ABVariableInt[] ACHIEVEMENT_REWARDS_HARD_B;
    /// <summary>
    /// Maps an achievement id string to a difficulty override. Lookups use the default ordinal,
    /// case-sensitive string comparison, and the indexer throws KeyNotFoundException for an id with
    /// no entry. Ids without an override therefore need TryGetValue or ContainsKey.
    /// </summary>
    public static readonly Dictionary<string, ABVariableInt> ACHIEVEMENT_DIFFICULTY_OVERRIDE;

    public static readonly ABVariableInt ADVISOR_POOL_SIZE;
    /// <summary>
    /// Both percentages are stored as whole-number ints rather than fractions. Their defaults are
    /// 10 and 5.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_GACHA_CONSECUTIVE_ONE_STAR_PERCENT;
    public static readonly ABVariableInt ADVISOR_GACHA_CONSECUTIVE_THREE_STAR_PERCENT;
    /// <summary>
    /// Each gacha mode has a base cooldown count and a separate RARITY_FIVE count. The two are
    /// independent keys with their own defaults, so changing one leaves the other as it was.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_GACHA_COOLDOWN_SOFT_ONE_FIVE;
    public static readonly ABVariableInt ADVISOR_GACHA_COOLDOWN_PREMIUM_ONE_FIVE;
    public static readonly ABVariableInt ADVISOR_GACHA_COOLDOWN_PREMIUM_THREE_FIVE;
    public static readonly ABVariableInt ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_SOFT_ONE_FIVE;
    public static readonly ABVariableInt ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_PREMIUM_ONE_FIVE;
    public static readonly ABVariableInt ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_PREMIUM_THREE_FIVE;
    /// <summary>
    /// Two kinds of gate for the premium gachas: an ownership threshold (defaults 80 and 66) and a
    /// spin-count threshold (default 3 for both). They sit on different keys and are not
    /// interchangeable.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_GACHA_THRESHOLD_PREMIUM_ONE_FIVE_OWNERSHIP;
    public static readonly ABVariableInt ADVISOR_GACHA_THRESHOLD_PREMIUM_THREE_FIVE_OWNERSHIP;
    public static readonly ABVariableInt ADVISOR_GACHA_THRESHOLD_PREMIUM_ONE_FIVE_SPIN_COUNT;
    public static readonly ABVariableInt ADVISOR_GACHA_THRESHOLD_PREMIUM_THREE_FIVE_SPIN_COUNT;
    public static readonly ABVariableInt ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_SOFT_ONE_FIVE;
    public static readonly ABVariableInt ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_PREMIUM_ONE_FIVE;
    public static readonly ABVariableInt ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_PREMIUM_THREE_FIVE;
    /// <summary>
    /// This is a float, unlike the int gacha cooldown counts around it.
    /// </summary>
    public static readonly ABVariableFloat ADVISOR_GACHA_TIME_SPIN_COOLDOWN;
    /// <summary>
    /// The one-star and two-star entries are plain weights. The four-star and five-star entries are
    /// weight limits, and no three-star value exists in this group.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_GACHA_WEIGHT_ONE_STAR;
    public static readonly ABVariableInt ADVISOR_GACHA_WEIGHT_TWO_STAR;
    public static readonly ABVariableInt ADVISOR_GACHA_WEIGHT_LIMIT_FOUR_STAR;
    public static readonly ABVariableInt ADVISOR_GACHA_WEIGHT_LIMIT_FIVE_STAR;
    public static readonly ABVariableInt ADVISOR_CITIES_PAST_ADVISOR_AVAILABLE;
    /// <summary>
    /// The three product interstitial cooldowns are floats, and each has its own key.
    /// </summary>
    public static readonly ABVariableFloat ADVISOR_PRODUCT_INTERSTITIAL_COOLDOWN;
    public static readonly ABVariableFloat ADVISOR_PRODUCT_LUCKY_EVENT_INTERSTITIAL_COOLDOWN;
    /// <summary>
    /// This holds a list of pack names packed into one string separated by '|'. It is not an array.
    /// </summary>
    public static readonly ABVariableString ADVISOR_PRODUCT_LUCKY_EVENT_PACKS;
    public static readonly ABVariableFloat ADVISOR_PRODUCT_KINGDOM_INTERSTITIAL_COOLDOWN;
    public static readonly ABVariableBool ADVISOR_PRODUCT_NOTICE_AVAILABLE;
    /// <summary>
    /// This int goes with the bool above it and reads the ProductNoticeAvailableUnlockLevel key. It
    /// is built with the two-argument constructor form rather than the four-argument form most ints
    /// here use.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_PRODUCT_NOTICE_AVAILABLE_REQUIRED_LEVEL;

    /// <summary>
    /// There are flat shop costs for one- to four-star advisors plus a single float coefficient. No
    /// five-star shop cost field exists.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_SHOP_COST_ONE_STAR;
    public static readonly ABVariableInt ADVISOR_SHOP_COST_TWO_STAR;
    public static readonly ABVariableInt ADVISOR_SHOP_COST_THREE_STAR;
    public static readonly ABVariableInt ADVISOR_SHOP_COST_FOUR_STAR;
    public static readonly ABVariableFloat ADVISOR_SHOP_COST_COEFFICIENT;
    /// <summary>
    /// These are the regular spin and spin-again prices, all floats. The ADVISOR_GACHA_SALE_*
    /// fields further down hold the discounted counterparts of four of them.
    /// </summary>
    public static readonly ABVariableFloat ADVISOR_SPIN_AGAIN_ONE_FIVE_COST;
    public static readonly ABVariableFloat ADVISOR_SPIN_AGAIN_THREE_TO_FIVE_COST;
    public static readonly ABVariableFloat ADVISOR_SPIN_SOFT_COST;
    public static readonly ABVariableFloat ADVISOR_SPIN_PREMIUM_ONE_FIVE_COST;
    public static readonly ABVariableFloat ADVISOR_SPIN_PREMIUM_THREE_TO_FIVE_COST;
    /// <summary>
    /// This is a fixed five-slot array, one per star tier. Unlike most arrays here, it is allocated
    /// first and then filled slot by slot, so any slot left unassigned would read as null.
    /// </summary>
    public static readonly ABVariableFloat[] ADVISOR_DUPLICATE_REFUND_COEFFICIENTS;

    /// <summary>
    /// The array is indexed by lineage: index 0 reads Advisors.FirstFewUnlocked, index 1 the Space
    /// key and index 2 the C_ key. The prestige, gold-empire and pack arrays keep the same
    /// three-slot order.
    /// </summary>
    public static readonly ABVariableString[] ADVISOR_FIRST_FEW_UNLOCKED;
    /// <summary>
    /// The one-to-five weight arrays have five entries, so star s sits at index s - 1. The
    /// three-to-five array below has only three entries, so star s sits at index s - 3 there, and
    /// five-star is index 2, not 4.
    /// </summary>
    public static readonly ABVariableInt[] ADVISOR_PREMIUM_ONE_TO_FIVE_WEIGHTS;
    public static readonly ABVariableInt[] ADVISOR_PREMIUM_THREE_TO_FIVE_WEIGHTS;
    public static readonly ABVariableInt[] ADVISOR_SOFT_ONE_TO_FIVE_WEIGHTS;

    /// <summary>
    /// These are the automatic gacha sale timings: two delays, a duration, and a session-count
    /// threshold that is an int.
    /// </summary>
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_AUTO_DELAY_SALE;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_AUTO_DELAY_SPIN;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_AUTO_DURATION;
    public static readonly ABVariableInt ADVISOR_GACHA_SALE_AUTO_SESSION_THRESHOLD;
    public static readonly ABVariableString ADVISOR_GACHA_SALE_END_DATE;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_INTERSTITIAL_COOLDOWN;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_NEW_USER_RESTRICTION_TIME;
    /// <summary>
    /// The sale's unlock level is built with the short two-argument form and defaults to 9.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_GACHA_SALE_REQUIRED_LEVEL;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_SPIN_AGAIN_ONE_FIVE_COST;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_SPIN_AGAIN_THREE_TO_FIVE_COST;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_SPIN_PREMIUM_ONE_FIVE_COST;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_SPIN_PREMIUM_THREE_TO_FIVE_COST;
    /// <summary>
    /// These are integer bounds for sale targeting, bottom and top. They default to 1 and 149.
    /// </summary>
    public static readonly ABVariableInt ADVISOR_GACHA_SALE_TARGETING_CUTOFF_BOTTOM;
    public static readonly ABVariableInt ADVISOR_GACHA_SALE_TARGETING_CUTOFF_TOP;
    /// <summary>
    /// There is one bool per spender group: none, medium and heavy. All three default to true.
    /// </summary>
    public static readonly ABVariableBool ADVISOR_GACHA_SALE_TARGETING_SPIN_NONE;
    public static readonly ABVariableBool ADVISOR_GACHA_SALE_TARGETING_SPIN_MEDIUM;
    public static readonly ABVariableBool ADVISOR_GACHA_SALE_TARGETING_SPIN_HEAVY;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_TOAST_TIME_ON;
    public static readonly ABVariableFloat ADVISOR_GACHA_SALE_TOAST_TIME_OFF;

    // NOTICE: This could deserve its own script at some point if it keeps expanding in scope.
    public static readonly ABVariableFloat CLOUD_SAVE_HEARTBEAT_DURATION;

    // NOTICE: These should go away as soon as we can integrate a server-driven version.

    public static readonly ABVariableBool COUPON_ADVISORS;
    /// <summary>
    /// The min/max pairs in the coupon block (advisors, IAP, crates) default to equal values. Each
    /// range therefore collapses to a single number until one side is changed.
    /// </summary>
    public static readonly ABVariableInt COUPON_ADVISORS_MIN;
    public static readonly ABVariableInt COUPON_ADVISORS_MAX;
    public static readonly ABVariableBool COUPON_AVAILABILITY_BOGO;
    public static readonly ABVariableBool COUPON_AVAILABILITY_DISCOUNT;
    public static readonly ABVariableBool COUPON_DURING_SALE;
    /// <summary>
    /// This string names which coupon type comes first. Its default, BOGO, is spelled the same way
    /// as the BOGO parts of the CouponsEnabled and Weight keys.
    /// </summary>
    public static readonly ABVariableString COUPON_FIRST_TYPE;
    public static readonly ABVariableBool COUPON_IAP;
    /// <summary>
    /// This is the only float in the IAP coupon group. Its key ends in WaitSeconds.
    /// </summary>
    public static readonly ABVariableFloat COUPON_IAP_COOLDOWN;
    public static readonly ABVariableBool COUPON_IAP_FIRST_PURCHASE;
    public static readonly ABVariableInt COUPON_IAP_MIN;
    public static readonly ABVariableInt COUPON_IAP_MAX;
    public static readonly ABVariableBool COUPON_LAYOUT_BUY;
    /// <summary>
    /// These are per-coupon-type int offsets. They default to 0 for BOGO and 1 for discount.
    /// </summary>
    public static readonly ABVariableInt COUPON_PRICE_TIER_OFFSET_BOGO;
    public static readonly ABVariableInt COUPON_PRICE_TIER_OFFSET_DISCOUNT;
    public static readonly ABVariableInt COUPON_REQUIRED_LEVEL;
    public static readonly ABVariableBool COUPON_REWARD_CRATES;
    public static readonly ABVariableInt COUPON_REWARD_CRATES_MIN;
    public static readonly ABVariableInt COUPON_REWARD_CRATES_MAX;
    /// <summary>
    /// The two coupon weights both default to 75, so by default neither type is favoured over the
    /// other.
    /// </summary>
    public static readonly ABVariableInt COUPON_WEIGHT_BOGO;
    public static readonly ABVariableInt COUPON_WEIGHT_DISCOUNT;
    public static readonly ABVariableFloat COUPON_TOAST_TIME_ON;
    public static readonly ABVariableFloat COUPON_TOAST_TIME_OFF;

    /// <summary>
    /// The cross-promo unlock level uses the two-argument int constructor. The toast flag and its
    /// on/off floats follow it.
    /// </summary>
    public static readonly ABVariableInt CROSS_PROMO_REQUIRED_LEVEL;
    public static readonly ABVariableBool CROSS_PROMO_TOAST_ENABLED;
    public static readonly ABVariableFloat CROSS_PROMO_TOAST_TIME_OFF;
    public static readonly ABVariableFloat CROSS_PROMO_TOAST_TIME_ON;

    public static readonly ABVariableFloat CURRENCY_PREMIUM_SPAWN_RATE_MULTIPLIER;
    public static readonly ABVariableInt CURRENCY_PREMIUM_DAILY_LIMIT_LUCKY_EVENT;
    public static readonly ABVariableInt CURRENCY_PREMIUM_DAILY_LIMIT_TAP;

    /// <summary>
    /// This is a display string with inline bracket tags around its words, not a key into
    /// localization tables.
    /// </summary>
    public static readonly ABVariableString CURRENCY_PREMIUM_SALE_CTA;
    public static readonly ABVariableString CURRENCY_PREMIUM_SALE_END_DATE;
    public static readonly ABVariableFloat CURRENCY_PREMIUM_SALE_NEW_USER_RESTRICTION_TIME;
    public static readonly ABVariableFloat CURRENCY_PREMIUM_SALE_INTERSTITIAL_COOLDOWN;
    public static readonly ABVariableFloat CURRENCY_PREMIUM_SALE_PULSE_TIME;
    public static readonly ABVariableInt CURRENCY_PREMIUM_SALE_REQUIRED_LEVEL;
    public static readonly ABVariableFloat CURRENCY_PREMIUM_SALE_WARNING_TIME;
    /// <summary>
    /// Eight gift amounts are keyed by the words One to Eight. Lookups are case-sensitive, so "one"
    /// would not match "One".
    /// </summary>
    public static readonly Dictionary<string, ABVariableInt> CURRENCY_PREMIUM_SALE_GIFT_AMOUNTS;

    public static readonly ABVariableInt CURRENCY_PREMIUM_SUBSCRIPTION_AMOUNT;
    public static readonly ABVariableBool CURRENCY_PREMIUM_SUBSCRIPTION_ENABLED;
    public static readonly ABVariableFloat CURRENCY_PREMIUM_SUBSCRIPTION_INTERSTITIAL_COOLDOWN;
    /// <summary>
    /// The price cap is stored as a word, Twenty, not a number. It is drawn from the same
    /// vocabulary as the SHOP_IAP_PACK_PRICE_TIER_START defaults.
    /// </summary>
    public static readonly ABVariableString CURRENCY_PREMIUM_SUBSCRIPTION_PRICE_TIER_MAX;
    public static readonly ABVariableInt CURRENCY_PREMIUM_SUBSCRIPTION_REQUIRED_LEVEL;
    public static readonly ABVariableFloat CURRENCY_PREMIUM_SUBSCRIPTION_TOAST_TIME_ON;
    public static readonly ABVariableFloat CURRENCY_PREMIUM_SUBSCRIPTION_TOAST_TIME_OFF;

    /// <summary>
    /// These are the daily-gift settings: a reset flag, a pipe-joined list of first rewards, and a
    /// day count.
    /// </summary>
    public static readonly ABVariableBool DAILY_GIFT_FINAL_DAY_RESET;
    public static readonly ABVariableString DAILY_GIFT_FIRST_REWARDS;
    public static readonly ABVariableInt DAILY_GIFT_TOTAL_DAYS;

    // DEPRECATED
    public static readonly ABVariableBool DEBUG_ALLOW_TIME_CHEATING;
    public static readonly ABVariableInt FEEDBACK_FAIL_LIMIT;
    public static readonly ABVariableString FEEDBACK_RECIPIENT_EMAIL;
    public static readonly ABVariableString FEEDBACK_SENDER_EMAIL;
    public static readonly ABVariableString FEEDBACK_SENDER_HOST;
    public static readonly ABVariableString FEEDBACK_SENDER_PASSWORD;
    public static readonly ABVariableInt FEEDBACK_SENDER_PORT;
    public static readonly ABVariableString FEEDBACK_SENDER_USER_NAME;

     /// <summary>
     /// The festival type and its four phase dates (preview, active, concluding, end) are all
     /// strings. The video reward bounds that follow are ints.
     /// </summary>
     public static readonly ABVariableString FESTIVAL_TYPE;
     public static readonly ABVariableString FESTIVAL_DATE_PREVIEW;
     public static readonly ABVariableString FESTIVAL_DATE_ACTIVE;
     public static readonly ABVariableString FESTIVAL_DATE_CONCLUDING;
     public static readonly ABVariableString FESTIVAL_DATE_END;
     public static readonly ABVariableInt FESTIVAL_VIDEO_REWARD_MIN;
     public static readonly ABVariableInt FESTIVAL_VIDEO_REWARD_MAX;

    /// <summary>
    /// Each franchise balance array is built with a single Earth entry, so only index 0 exists.
    /// Reading index 1 or 2, as the three-slot lineage arrays allow, throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static readonly ABVariableFloat[] GAME_BALANCE_FRANCHISE_COST_BASE;
    public static readonly ABVariableFloat[] GAME_BALANCE_FRANCHISE_COST_COEFFICIENT;
    public static readonly ABVariableFloat[] GAME_BALANCE_FRANCHISE_INCOME_BASE;
    public static readonly ABVariableFloat[] GAME_BALANCE_FRANCHISE_INCOME_COEFFICIENT;
    public static readonly ABVariableFloat[] GAME_BALANCE_FRANCHISE_UPGRADE_COEFFICIENT_BASE;
    public static readonly ABVariableFloat[] GAME_BALANCE_FRANCHISE_UPGRADE_COEFFICIENT_DECAY;
    /// <summary>
    /// House costs are held as pipe-joined strings, one array slot per lineage list, rather than as
    /// numbers.
    /// </summary>
    public static readonly ABVariableString[] GAME_BALANCE_HOUSE_COSTS;

    // DEPRECATED
    public static readonly ABVariableBool GOLD_EMPIRE_AVAILABLE;
    public static readonly ABVariableFloat GOLD_EMPIRE_PRODUCT_PREMIUM_COST_ONE;
    public static readonly ABVariableFloat GOLD_EMPIRE_PRODUCT_PREMIUM_COST_TWO;
    public static readonly ABVariableInt GOLD_EMPIRE_UNLOCK_FRANCHISE;
    public static readonly ABVariableFloat GOLD_EMPIRE_TOAST_TIME_ON;
    public static readonly ABVariableFloat GOLD_EMPIRE_TOAST_TIME_OFF;
    /// <summary>
    /// This two-slot array is small then large, not indexed by lineage.
    /// </summary>
    public static readonly ABVariableFloat[] GOLD_EMPIRE_PRODUCT_PREMIUM_AMOUNT_MULTIPLIER;
    /// <summary>
    /// Soft ticket amounts and base costs are strings. The matching multipliers are floats in
    /// three-slot lineage arrays.
    /// </summary>
    public static readonly ABVariableString[] GOLD_EMPIRE_PRODUCT_SOFT_AMOUNT_BASE;
    public static readonly ABVariableFloat[] GOLD_EMPIRE_PRODUCT_SOFT_AMOUNT_MULTIPLIER;
    public static readonly ABVariableString[] GOLD_EMPIRE_PRODUCT_SOFT_COST_BASE;
    public static readonly ABVariableFloat[] GOLD_EMPIRE_PRODUCT_SOFT_COST_MULTIPLIER;

    /// <summary>
    /// Interstitial settings fall into four groups: global switches, per-trigger availability
    /// bools, frequency caps, and per-trigger waterfall strings.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIALS_CACHING_ENABLED;
    public static readonly ABVariableFloat INTERSTITIALS_COOLDOWN_EXTERNAL;
    public static readonly ABVariableFloat INTERSTITIALS_COOLDOWN_IDLE;
    public static readonly ABVariableFloat INTERSTITIALS_COOLDOWN_POPUP;
    public static readonly ABVariableBool INTERSTITIALS_ENABLED;
    /// <summary>
    /// Each availability bool here has a waterfall string below, found by key string rather than by
    /// field name. For example, SCREEN_SETTINGS_DISMISS and POPUP_SETTINGS_DISMISS both read the
    /// ExitSettings key, and GAME_QUIT has no waterfall field.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_BUY_HOUSE;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_GAME_START;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_GAME_QUIT;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_IDLE;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_AD_DECLINED;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_LUMP_SUM;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_TIMER;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_OPEN_ACHIEVEMENTS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_OPEN_STATS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_ADVISOR_GACHA_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_CONFIRMATION_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_NOT_ENOUGH_CURRENCY_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_PROFIT_BOOST_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_REBUILD_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_ADVISOR_SELECTION_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_MENU_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_PRESTIGE_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_SETTINGS_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_SHOP_DISMISS;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_SWAP_ADVISOR;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_TOAST_HOUSE;
    public static readonly ABVariableBool INTERSTITIALS_EXTERNAL_AVAILABLE_TOAST_LUCKY_EVENT;
    /// <summary>
    /// The external and global frequency caps are each a pair: a float window length and an int
    /// limit.
    /// </summary>
    public static readonly ABVariableFloat INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_TIME;
    public static readonly ABVariableInt INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_LIMIT;
    public static readonly ABVariableFloat INTERSTITIALS_GLOBAL_FREQUENCY_CAP_TIME;
    public static readonly ABVariableInt INTERSTITIALS_GLOBAL_FREQUENCY_CAP_LIMIT;
    public static readonly ABVariableBool INTERSTITIALS_REQUEST_COARSE_LOCATION;

    /// <summary>
    /// The external and internal interstitial unlock levels are separate ints.
    /// </summary>
    public static readonly ABVariableInt INTERSTITIALS_REQUIRED_LEVEL_EXTERNAL;
    public static readonly ABVariableInt INTERSTITIALS_REQUIRED_LEVEL_INTERNAL;
    /// <summary>
    /// Each waterfall is a single string, and the few non-empty defaults separate names with
    /// commas.
    /// </summary>
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_ADVISOR_SWAP;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_BUY_HOUSE;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_GAME_START;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_IDLE;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_LUCKY_EVENT_AD_DECLINED;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_LUCKY_EVENT_LUMP_SUM;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_LUCKY_EVENT_TIMER;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_ACHIEVEMENTS_SHOW;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_ADVISOR_GACHA_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_CONFIRMATION_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_NOT_ENOUGH_CURRENCY_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_PROFIT_BOOST_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_REBUILD_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_SETTINGS_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_POPUP_STATS_SHOW;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_SCREEN_ADVISORS_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_SCREEN_MENU_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_SCREEN_PRESTIGE_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_SCREEN_SHOP_DISMISS;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_TOAST_HOUSE;
    public static readonly ABVariableString INTERSTITIALS_WATERFALL_TOAST_LUCKY_EVENT;

    // DEPRECATED
    public static readonly ABVariableString LINEAGE_MAX_AVAILABLE;

    /// <summary>
    /// The cooldown tiers live in one string of '|'-separated entries, each holding two
    /// space-separated numbers.
    /// </summary>
    public static readonly ABVariableString LUCKY_EVENTS_COOLDOWN_TIERS;
    /// <summary>
    /// This field reads the key LuckyEvents.AdCooldown, so a search by key will not find it under
    /// its field name.
    /// </summary>
    public static readonly ABVariableInt LUCKY_EVENTS_DECLINE_LIMIT;
    public static readonly ABVariableBool LUCKY_EVENTS_DOUBLING_AVAILABLE;
    public static readonly ABVariableInt LUCKY_EVENTS_DOUBLING_COST;
    public static readonly ABVariableBool LUCKY_EVENTS_ENABLED;
    public static readonly ABVariableString LUCKY_EVENTS_FIRST;
    public static readonly ABVariableBool LUCKY_EVENTS_INCENT_ENABLED;
    public static readonly ABVariableInt LUCKY_EVENTS_INCENT_REQUIRED_LEVEL;
    /// <summary>
    /// This is an int, whereas the toast timings nearby are floats.
    /// </summary>
    public static readonly ABVariableInt LUCKY_EVENTS_INTRO_BUILDING;
    public static readonly ABVariableInt LUCKY_EVENTS_INCENT_COOLDOWN_MIN;
    public static readonly ABVariableInt LUCKY_EVENTS_INCENT_COOLDOWN_MAX;
    public static readonly ABVariableString LUCKY_EVENTS_LOCALIZATION_KEY;
    public static readonly ABVariableBool LUCKY_EVENTS_NON_CONVERTER;
    public static readonly ABVariableBool LUCKY_EVENTS_POPUP_HIDE_DISMISS;
    public static readonly ABVariableInt LUCKY_EVENTS_SHOW_VIDEO_WEIGHT_REDUCTION;
    public static readonly ABVariableInt LUCKY_EVENTS_STARTING_COOLDOWN_TIER;
    public static readonly ABVariableFloat LUCKY_EVENTS_TOAST_CUE_DELAY;
    /// <summary>
    /// The cue diameter is the only int among the toast cue settings. Delay, frequency and visible
    /// time are floats.
    /// </summary>
    public static readonly ABVariableInt LUCKY_EVENTS_TOAST_CUE_DIAMETER;
    public static readonly ABVariableFloat LUCKY_EVENTS_TOAST_CUE_FREQUENCY;
    public static readonly ABVariableFloat LUCKY_EVENTS_TOAST_CUE_TIME;
    public static readonly ABVariableFloat LUCKY_EVENTS_TOAST_INTERACTION_DELAY_HIGH;
    public static readonly ABVariableFloat LUCKY_EVENTS_TOAST_INTERACTION_DELAY_LOW;
    public static readonly ABVariableFloat LUCKY_EVENTS_TOAST_TIME_MAX;
    public static readonly ABVariableInt LUCKY_EVENTS_VIDEO_WATCHED_WEIGHT_INCREASE;
    public static readonly ABVariableInt LUCKY_EVENTS_VIDEO_WEIGHT_MAX;

    /// <summary>
    /// The menu notification times are ints, not floats like most timings in this class.
    /// </summary>
    public static readonly ABVariableInt MENU_IAP_DELAY_TIME;
    public static readonly ABVariableInt MENU_LOW_CURRENCY_PREMIUM_AMOUNT;
    public static readonly ABVariableInt MENU_OFFER_WALL_INACTIVE_TIME;
    public static readonly ABVariableBool MENU_SALE_ENABLED;
    public static readonly ABVariableInt MENU_SALE_COOLDOWN;

    public static readonly ABVariableInt MIDAS_TAP_POPUP_COOLDOWN;
    public static readonly ABVariableInt MIDAS_TAP_REQUIRED_LEVEL;
    public static readonly ABVariableInt MIDAS_TAP_TOAST_TRIGGER;
    /// <summary>
    /// The Midas tap toast times are ints, while most other toast on/off times in the class are
    /// floats.
    /// </summary>
    public static readonly ABVariableInt MIDAS_TAP_TOAST_TIME_ON;
    public static readonly ABVariableInt MIDAS_TAP_TOAST_TIME_OFF;
    /// <summary>
    /// Midas tiers are packed into one string of '|'-separated pairs.
    /// </summary>
    public static readonly ABVariableString MIDAS_TAP_TIERS;

    /// <summary>
    /// The cost exponent and its time interval are two independent floats.
    /// </summary>
    public static readonly ABVariableFloat NOT_ENOUGH_CURRENCY_COST_EXPONENT;
    public static readonly ABVariableFloat NOT_ENOUGH_CURRENCY_COST_TIME_INTERVAL;
    public static readonly ABVariableBool NOT_ENOUGH_CURRENCY_PREMIUM_AVAILABLE;
    public static readonly ABVariableString NOT_ENOUGH_CURRENCY_PREMIUM_BODY_LOCALIZATION_KEY;
    public static readonly ABVariableString NOT_ENOUGH_CURRENCY_PREMIUM_TITLE_LOCALIZATION_KEY;
    /// <summary>
    /// This is the confirm threshold for the not-enough-gems purchase button, stored as an int.
    /// </summary>
    public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PREMIUM_CONFIRM_THRESHOLD;
    public static readonly ABVariableBool NOT_ENOUGH_CURRENCY_PREMIUM_LAYOUT_IMAGE;
    public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_AMOUNT_LIMIT;
    public static readonly ABVariableBool NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_AVAILABLE;
    public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_REQUIRED_LEVEL;
    public static readonly ABVariableBool NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_AVAILABLE;
    public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_AMOUNT;
    public static readonly ABVariableFloat NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_COOLDOWN;
    public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_REQUIRED_LEVEL;
    public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_SHORTFALL;
    public static readonly ABVariableBool NOT_ENOUGH_CURRENCY_PREMIUM_WIDGET_MAP_BUTTON_AVAILABLE;
    public static readonly ABVariableFloat NOT_ENOUGH_CURRENCY_PREMIUM_WIDGET_MAP_BUTTON_DURATION;
    public static readonly ABVariableBool NOT_ENOUGH_CURRENCY_SOFT_LAYOUT_IMAGE;

    /// <summary>
    /// The notifications block mixes per-notification on/off bools with int rewards, int counts and
    /// float warning times.
    /// </summary>
    public static readonly ABVariableInt NOTIFICATIONS_CHURN_RETURN_CURRENCY_PREMIUM_REWARD;
    public static readonly ABVariableBool NOTIFICATIONS_COUPON_EXPIRING_A;
    public static readonly ABVariableBool NOTIFICATIONS_COUPON_EXPIRING_B;
    public static readonly ABVariableBool NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE;
    public static readonly ABVariableInt NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE_DAYS;
    public static readonly ABVariableInt NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE_GEM_COUNT;
    public static readonly ABVariableBool NOTIFICATIONS_CURRENCY_PREMIUM_SALE_EXPIRING;
    public static readonly ABVariableBool NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_EXPIRED;
    public static readonly ABVariableBool NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_EXPIRING;
    public static readonly ABVariableBool NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_READY;
    public static readonly ABVariableInt NOTIFICATIONS_ENABLED_CURRENCY_PREMIUM_REWARD;
    public static readonly ABVariableBool NOTIFICATIONS_FRANCHISE_AVAILABLE;
    public static readonly ABVariableBool NOTIFICATIONS_HOUSE_AVAILABLE;
    public static readonly ABVariableBool NOTIFICATIONS_INEFFICIENT_ADVISORS;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_ACHIEVEMENT;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_ADVISOR_PURCHASE;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_FRANCHISE;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_HOUSE;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_LUCKY_EVENT;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_MILESTONE;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_OFFERWALL_REWARDS;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_PERKS;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_PRESTIGE;
    public static readonly ABVariableBool NOTIFICATIONS_LEFT_WITHOUT_PROFIT_BOOST;
    /// <summary>
    /// This daily cap, the minimum hours between notifications and the minimum delay are separate
    /// keys with different types: int, int and float.
    /// </summary>
    public static readonly ABVariableInt NOTIFICATIONS_MAX_PER_DAY;
    public static readonly ABVariableBool NOTIFICATIONS_MILESTONE_AVAILABLE;
    public static readonly ABVariableFloat NOTIFICATIONS_MIN_DELAY;
    public static readonly ABVariableInt NOTIFICATIONS_MIN_HOURS_BETWEEN;
    public static readonly ABVariableBool NOTIFICATIONS_NEXT_ADVISOR_AVAILABLE;
    public static readonly ABVariableBool NOTIFICATIONS_OFFLINE_LUCKY_EVENT;
    public static readonly ABVariableBool NOTIFICATIONS_PRESTIGE_AVAILABLE;
    public static readonly ABVariableFloat NOTIFICATIONS_PROFIT_BOOST_EXPIRE_WARN_TIME;
    public static readonly ABVariableInt NOTIFICATIONS_SPENDING_HABITS_WINDOW;
    public static readonly ABVariableBool NOTIFICATIONS_VIP_EXPIRING;
    public static readonly ABVariableFloat NOTIFICATIONS_VIP_EXPIRING_WARN_TIME;
    public static readonly ABVariableBool NOTIFICATIONS_VIP_EXPIRED;
    public static readonly ABVariableFloat NOTIFICATIONS_VIP_EXPIRED_WARN_TIME;

    /// <summary>
    /// The number format is chosen by a string name, with a default of Default.
    /// </summary>
    public static readonly ABVariableString NUMBER_FORMAT_TYPE;


    public static readonly ABVariableInt OFFER_WALL_INTTERSTITIAL_REQUIRED_LEVEL;
    /// <summary>
    /// The offer wall method is selected by an int code.
    /// </summary>
    public static readonly ABVariableInt OFFER_WALL_METHOD;
    public static readonly ABVariableBool OFFER_WALL_SHOW_IN_MENU;
    public static readonly ABVariableBool OFFER_WALL_SHOW_IN_NOT_ENOUGH_CURRENCY;
    public static readonly ABVariableBool OFFER_WALL_SHOW_IN_SHOP;
    public static readonly ABVariableString OFFER_WALL_SUPPORT_URL;
    public static readonly ABVariableInt OFFER_WALL_TOAST_LOW_GEMS_TRIGGER;
    public static readonly ABVariableFloat OFFER_WALL_TOAST_COOLDOWN;
    public static readonly ABVariableFloat OFFER_WALL_TOAST_COOLDOWN_IAP;
    public static readonly ABVariableInt OFFER_WALL_TOAST_MIN_LEVEL;
    public static readonly ABVariableFloat OFFER_WALL_TOAST_TIME_ON;
    public static readonly ABVariableBool OFFER_WALL_TUTORIAL;

    // Preserve Purchased Upgrades from last prestige cycle
    public static readonly ABVariableBool PRESTIGE_PRESERVE_PERKS;

    // Amount of soft currency given at the start of a new run after appropriate prestige criteria are met.
    public static readonly ABVariableFloat PRESTIGE_BONUS_CURRENCY_SOFT;

    // Toast Reminders
    public static readonly ABVariableBool PRESTIGE_TOAST_AVAILABLE;
    /// <summary>
    /// These prestige toast times are floats and pair with the bool directly above.
    /// </summary>
    public static readonly ABVariableFloat PRESTIGE_TOAST_TIME_ON;
    public static readonly ABVariableFloat PRESTIGE_TOAST_TIME_OFF;

    // Prestige Available, but can't reboot
    // Any question text we want:
    // - "Rebooting allows you to earn [3412] Bizbots for a total of [413214] profit."
    // - "Reboot to earn [3412] Bizbots for a total of [413214] profit."
    // Reboot to earn bizbots X, for a total of Y
    // SUGGESTED_AMOUNT = Y/X (36.88888). SUGGESTED_AMOUNT > 5%?
    public static readonly ABVariableFloat PRESTIGE_SUGGESTED_AMOUNT;

    // Minimum bizbots required in order for rebooting to be optional
    public static readonly ABVariableFloat[] RESTIGE_MINIMUM_AMOUNT;

    // Tutorial: Bonus profit per bizbot earned powerup purchased.
    // BonusProfit = round(StartingCurrencyReceivedModifier * numBizbotsEarned)
    public static readonly ABVariableFloat[] PRESTIGE_CURRENCY_SOFT_COEFFICIENT;

    // Ratio relating pre-restige bank soft to bizbots earned at reset.
    public static readonly ABVariableFloat[] PRESTIGE_EARNED_COEFFICIENT;

    // The larger the number the more you need to shrink it to get small.
    public static readonly ABVariableFloat[] PRESTIGE_EARNED_EXPONENT;

    // Number of reset currency that must be earned before a reset will result in Bizbots
    public static readonly ABVariableFloat[] PRESTIGE_EARNED_REDUCTION_COEFFICIENT;

    // .5 == Sqrt, 3.0 == Cube, ...
    public static readonly ABVariableFloat[] PRESTIGE_EARNED_ROOT;

    // Final profit bonus earned per bizbot owned after prestiging.
    public static readonly ABVariableFloat[] PRESTIGE_INCOME_COEFFICIENT;

    /// <summary>
    /// The duration and warning time are ints, while the profit boost interstitial timings below
    /// are floats.
    /// </summary>
    public static readonly ABVariableInt PROFIT_BOOST_DURATION;
    public static readonly ABVariableInt PROFIT_BOOST_WARNING_TIME;
    /// <summary>
    /// Boost tiers are packed into one string of '|'-separated pairs.
    /// </summary>
    public static readonly ABVariableString PROFIT_BOOST_TIERS;

    // PROFIT BOOST SALES
    public static readonly ABVariableFloat PROFIT_BOOST_INTERSTITIAL_COOLDOWN;    // How much time between interstitial popups for 10x offers
    public static readonly ABVariableFloat PROFIT_BOOST_INTERSTITIAL_TRIGGER;     // How many seconds to wait before showing the 10x popup
    public static readonly ABVariableFloat PROFIT_BOOST_INTERSTITIAL_PRODUCT_COOLDOWN;    // How much time between interstitial popups for the Gem IAPs
    public static readonly ABVariableString[] PROFIT_BOOST_INTERSTITIAL_PRODUCT_PACKS;     // List of IAPs to choose from. Separate multiple choices by using the ' | ' character.

    /// <summary>
    /// The quest complete-now and refresh costs are ints. The two spawn weights follow.
    /// </summary>
    public static readonly ABVariableInt QUEST_COMPLETE_NOW_COST;
    public static readonly ABVariableInt QUEST_REFRESH_COST;
    public static readonly ABVariableInt QUEST_WEIGHT_INVITE_FRIENDS;
    public static readonly ABVariableInt QUEST_WEIGHT_SPEND_CURRENCY_PREMIUM;
    /// <summary>
    /// The refresh odds are indexed bronze, silver, gold.
    /// </summary>
    public static readonly ABVariableInt[] QUEST_REFRESH_ODDS;

    public static readonly ABVariableInt RATE_US_SESSION_REQUIREMENT;
    public static readonly ABVariableInt RATE_US_MAX_VIEWS;
    /// <summary>
    /// Both rate-us localization keys are plain key strings.
    /// </summary>
    public static readonly ABVariableString RATE_US_RATE_LOCALIZATION_KEY;
    public static readonly ABVariableString RATE_US_FEEDBACK_LOCALIZATION_KEY;
    public static readonly ABVariableInt RATE_US_POPUP_COOLDOWN;

    public static readonly ABVariableFloat REMOVE_ADS_INTERSTITIAL_COOLDOWN;
    public static readonly ABVariableInt REMOVE_ADS_REQUIRED_LEVEL;
    /// <summary>
    /// Remove-ads packs are in a three-slot lineage array: Earth, Space, C_.
    /// </summary>
    public static readonly ABVariableString[] REMOVE_ADS_PACK;

    /// <summary>
    /// This dictionary is keyed by int rather than string.
    /// </summary>
    public static readonly Dictionary<int, ABVariableString> RETENTION_DECISION_TREE;

    /// <summary>
    /// This is the shop confirmation threshold, an int.
    /// </summary>
    public static readonly ABVariableInt SHOP_CONFIRM_THRESHOLD;
    public static readonly ABVariableBool SHOP_DISPLAY_HUD_BUTTON;
    public static readonly ABVariableInt SHOP_HUD_BUTTON_REQUIRED_LEVEL;
    /// <summary>
    /// The hyperlink fields each name a shop target by string.
    /// </summary>
    public static readonly ABVariableString SHOP_HYPERLINK_HUD_CURRENCY_SOFT;
    public static readonly ABVariableString SHOP_HYPERLINK_HUD_CURRENCY_PREMIUM;
    public static readonly ABVariableString SHOP_HYPERLINK_NOT_ENOUGH_CURRENCY;
    public static readonly ABVariableString SHOP_HYPERLINK_REWARD_CRATE;
    public static readonly ABVariableString SHOP_HYPERLINK_SALE_CURRENCY_PREMIUM;
    public static readonly ABVariableString SHOP_HYPERLINK_TOAST_PACK_STATUS;
    public static readonly ABVariableString SHOP_HYPERLINK_VIDEO_INCENT;

    /// <summary>
    /// The pack cycle and disable cooldowns are floats, and the unlock level and fallback limit are
    /// ints.
    /// </summary>
    public static readonly ABVariableFloat SHOP_IAP_PACK_CYCLE_COOLDOWN;
    public static readonly ABVariableFloat SHOP_IAP_PACK_DISABLE_COOLDOWN;
    public static readonly ABVariableInt SHOP_IAP_PACK_REQUIRED_LEVEL;
    public static readonly ABVariableInt SHOP_IAP_PACK_TIER_FALLBACK_LIMIT;
    /// <summary>
    /// There are seven tier strings, zero through six. They line up with the seven entries of
    /// SHOP_IAP_PACK_PRICE_TIER_START.
    /// </summary>
    public static readonly ABVariableString SHOP_IAP_PACK_TIER_ZERO_LINEAGE_A;
    public static readonly ABVariableString SHOP_IAP_PACK_TIER_ONE_LINEAGE_A;
    public static readonly ABVariableString SHOP_IAP_PACK_TIER_TWO_LINEAGE_A;
    public static readonly ABVariableString SHOP_IAP_PACK_TIER_THREE_LINEAGE_A;
    public static readonly ABVariableString SHOP_IAP_PACK_TIER_FOUR_LINEAGE_A;
    public static readonly ABVariableString SHOP_IAP_PACK_TIER_FIVE_LINEAGE_A;
    public static readonly ABVariableString SHOP_IAP_PACK_TIER_SIX_LINEAGE_A;
    /// <summary>
    /// The two vanilla pack lists are independent strings with identical defaults.
    /// </summary>
    public static readonly ABVariableString SHOP_IAP_VANILLA_A;
    public static readonly ABVariableString SHOP_IAP_VANILLA_B;

    // Used in PopupPurchaseAcceptance to hold back recieving items for a bit
    // This is used to make the whole app seem less responsive if a user has not
    // bought anything and could use an extra bit of convincing.
    public static readonly ABVariableFloat SHOP_LATENCY_SECONDS_NON_PAYER;
    /// <summary>
    /// The payer and non-payer latency values are separate floats. Delta and start below are
    /// further floats on their own keys.
    /// </summary>
    public static readonly ABVariableFloat SHOP_LATENCY_SECONDS_PAYER;
    public static readonly ABVariableFloat SHOP_LATENCY_DELTA;
    public static readonly ABVariableFloat SHOP_LATENCY_START;

    // ID to this location in the Shop for Leanplum messaging purposes
    public static readonly ABVariableString SHOP_MOST_POPULAR_BANNER_PLACEMENT;

    // Used to scale up end game Bizbot costs for the Shop tab (and ForcedWelcome?)
    public static readonly ABVariableInt SHOP_PRESTIGE_COST;

    // Toast Offer (Unlocked after buying from the empire section)
    public static readonly ABVariableBool SHOP_TOAST_OFFER_AVAILABLE;
    /// <summary>
    /// The toast offer on and off times are ints.
    /// </summary>
    public static readonly ABVariableInt SHOP_TOAST_OFFER_REQUIRED_LEVEL;
    public static readonly ABVariableInt SHOP_TOAST_OFFER_TIME_ON;
    public static readonly ABVariableInt SHOP_TOAST_OFFER_TIME_OFF;

    // Toast Pack Status
    public static readonly ABVariableBool SHOP_TOAST_PACK_STATUS_AVAILABLE;
    /// <summary>
    /// The pack status toast delay and on-time are ints, and there is no off-time field.
    /// </summary>
    public static readonly ABVariableInt SHOP_TOAST_PACK_STATUS_REQUIRED_LEVEL;
    public static readonly ABVariableInt SHOP_TOAST_PACK_STATUS_DELAY_TIME;
    public static readonly ABVariableInt SHOP_TOAST_PACK_STATUS_TIME_ON;

    // List of prices for gem skip costs (day, week).

    // DEPRECATED
    public static readonly ABVariableInt[] SHOP_CURRENCY_SOFT_PRICE;

    // DEPRECATED
    public static readonly ABVariableString[] SHOP_IAP_PACK_PRICE_TIER_START;

    /// <summary>
    /// The global profit prices are an eight-slot int array.
    /// </summary>
    public static readonly ABVariableInt[] SHOP_GLOBAL_PROFIT_PRICE;
    /// <summary>
    /// The crate key amounts and prices are parallel three-slot arrays matched by index.
    /// </summary>
    public static readonly ABVariableInt[] SHOP_CRATE_KEY_AMOUNT;
    public static readonly ABVariableInt[] SHOP_CRATE_KEY_PRICE;
    /// <summary>
    /// This dictionary uses the same word keys, One to Eight, as
    /// CURRENCY_PREMIUM_SALE_GIFT_AMOUNTS.
    /// </summary>
    public static readonly Dictionary<string, ABVariableInt> SHOP_EXTRA_CURRENCY_PREMIUM;

    public static readonly ABVariableFloat SOCIAL_CRATE_KEY_POPUP_COOLDOWN;
    public static readonly ABVariableBool SOCIAL_CRATE_KEY_PRODUCT_AVAILABLE;
    /// <summary>
    /// The crate key request amount is an int. The popup cooldown is a float.
    /// </summary>
    public static readonly ABVariableInt SOCIAL_CRATE_KEY_REQUEST_AMOUNT;
    public static readonly ABVariableFloat SOCIAL_FACEBOOK_INTERSTITIAL_COOLDOWN;
    /// <summary>
    /// The friend requirements and rewards are two parallel pipe-joined strings matched by
    /// position.
    /// </summary>
    public static readonly ABVariableString SOCIAL_FRIEND_REQUIREMENTS;
    public static readonly ABVariableString SOCIAL_FRIEND_REWARDS;
    public static readonly ABVariableInt SOCIAL_INVITE_LIMIT_PER_DAY;
    public static readonly ABVariableInt SOCIAL_REQUEST_LIMIT_PER_DAY;
    public static readonly ABVariableInt SOCIAL_REQUIRED_LEVEL;
    /// <summary>
    /// There are three crate tiers, each with a float coefficient and an int key price.
    /// </summary>
    public static readonly ABVariableFloat SOCIAL_REWARD_CRATE_COEFFICIENT_BRONZE;
    public static readonly ABVariableFloat SOCIAL_REWARD_CRATE_COEFFICIENT_SILVER;
    public static readonly ABVariableFloat SOCIAL_REWARD_CRATE_COEFFICIENT_GOLD;
    public static readonly ABVariableInt SOCIAL_REWARD_CRATE_PRICE_BRONZE;
    public static readonly ABVariableInt SOCIAL_REWARD_CRATE_PRICE_SILVER;
    public static readonly ABVariableInt SOCIAL_REWARD_CRATE_PRICE_GOLD;
    public static readonly ABVariableFloat SOCIAL_SCORE_PRESELECTION;
    public static readonly ABVariableFloat SOCIAL_TOAST_INBOX_TIME_ON;
    public static readonly ABVariableFloat SOCIAL_TOAST_INBOX_TIME_OFF;

    public static readonly ABVariableFloat STARTER_PACK_CONVERSION_TIME_ONE;     // Time to conversion, from first entry into cycle.
    public static readonly ABVariableFloat STARTER_PACK_CONVERSION_TIME_TWO;     // Time to conversion, from second entry into cycle.
    public static readonly ABVariableFloat STARTER_PACK_CONVERSION_TIME_THREE;   // Time to conversion, from third entry into cycle.
    public static readonly ABVariableFloat STARTER_PACK_CYCLE_COOLDOWN;          // Time between cycle resets.
    /// <summary>
    /// These starter pack toast times are floats. The price reduction cap and unlock level that
    /// follow are ints.
    /// </summary>
    public static readonly ABVariableFloat STARTER_PACK_TOAST_TIME_ON;
    public static readonly ABVariableFloat STARTER_PACK_TOAST_TIME_OFF;
    public static readonly ABVariableInt STARTER_PACK_MAX_PRICE_REDUCTIONS;
    public static readonly ABVariableInt STARTER_PACK_REQUIRED_LEVEL;
    public static readonly ABVariableFloat STARTER_PACK_POPUP_COOLDOWN;
    public static readonly ABVariableBool STARTER_PACK_SHOW_IN_SHOP;
    /// <summary>
    /// The variant names are packed into one '|'-separated string.
    /// </summary>
    public static readonly ABVariableString STARTER_PACK_VARIANTS;

    /// <summary>
    /// The global toast cooldown is a float.
    /// </summary>
    public static readonly ABVariableFloat TOAST_GLOBAL_COOLDOWN;
    /// <summary>
    /// Each toast kind has its own int priority.
    /// </summary>
    public static readonly ABVariableInt TOAST_PRIORITY_ADVISOR_GACHA_SALE;
    public static readonly ABVariableInt TOAST_PRIORITY_CROSS_PROMO;
    public static readonly ABVariableInt TOAST_PRIORITY_CURRENCY_PREMIUM_SUBSCRIPTION;
    public static readonly ABVariableInt TOAST_PRIORITY_DAILY_GIFT;
    public static readonly ABVariableInt TOAST_PRIORITY_MIDAS_TAP;
    public static readonly ABVariableInt TOAST_PRIORITY_OFFER_WALL;
    public static readonly ABVariableInt TOAST_PRIORITY_PRODUCT_COUPON;
    public static readonly ABVariableInt TOAST_PRIORITY_SHOP_OFFER;
    public static readonly ABVariableInt TOAST_PRIORITY_SHOP_PACK_STATUS;
    public static readonly ABVariableInt TOAST_PRIORITY_STARTER_PACK;
    public static readonly ABVariableInt TOAST_PRIORITY_VIP_STATUS;
    public static readonly ABVariableInt TOAST_PRIORITY_VIP_VIDEO;

    // Handling showing tutorials to existing users.  The first time a tutorial appears for a player, store the # of bizbots that the player had at that time.
    // From then on, for every place that needs to be triggered by tutorials, have a check to see if the # of bizbots that the player has is pertinent.
    // If so, then show the tutorial if it applies, and clear the # of bizbots in the tutorial hash.
    public static readonly ABVariableInt TUTORIAL_COOLDOWN;
    public static readonly ABVariableInt TUTORIAL_PRESTIGE_REMINDER_SHOW_COUNT;                  // Amount of reminders to show
    public static readonly ABVariableFloat TUTORIAL_PRESTIGE_REMINDER_COOLDOWN;                  // Seconds between reminders
    public static readonly ABVariableBool TUTORIAL_PRESTIGE_REQUIRE_PERK;                        // Require the perk to be bought to show reminder
    /// <summary>
    /// This is an int count. Its key string is Tutorials.GreatJobBusiness.
    /// </summary>
    public static readonly ABVariableInt TUTORIAL_GREAT_JOB_COUNT;

    /// <summary>
    /// This is a single global bool for video caching.
    /// </summary>
    public static readonly ABVariableBool VIDEO_CACHE_REQUIRED;

    // Video Incentives for a Gem
    public static readonly ABVariableBool VIDEO_INCENT_CURRENCY_PREMIUM_AVAILABLE;
    /// <summary>
    /// Each video incentive block repeats the same pattern: an availability bool, an int unlock
    /// level and a float cooldown, with an amount or extra fields where needed.
    /// </summary>
    public static readonly ABVariableInt VIDEO_INCENT_CURRENCY_PREMIUM_REQUIRED_LEVEL;
    public static readonly ABVariableInt VIDEO_INCENT_CURRENCY_PREMIUM_AMOUNT;
    public static readonly ABVariableFloat VIDEO_INCENT_CURRENCY_PREMIUM_COOLDOWN;

    // Video Incentives for Offline Income
    public static readonly ABVariableBool VIDEO_OFFLINE_INCOME_AVAILABLE;
    /// <summary>
    /// The offline-income video block has no amount field, only level and cooldown.
    /// </summary>
    public static readonly ABVariableInt VIDEO_OFFLINE_INCOME_REQUIRED_LEVEL;
    public static readonly ABVariableFloat VIDEO_OFFLINE_INCOME_COOLDOWN;

    // Video Incentives for Reward Crate Rerolls
    public static readonly ABVariableBool VIDEO_REWARD_CRATE_AVAILABLE;
    public static readonly ABVariableInt VIDEO_REWARD_CRATE_REQUIRED_LEVEL;
    public static readonly ABVariableFloat VIDEO_REWARD_CRATE_COOLDOWN;
    /// <summary>
    /// The forced reroll exchanges are held in a '|'-separated string.
    /// </summary>
    public static readonly ABVariableString VIDEO_REWARD_CRATE_FORCED_EXCHANGES;

    // Video Incentives for VIP usage
    public static readonly ABVariableBool VIDEO_VIP_AVAILABLE;
    /// <summary>
    /// Only the VIP video block adds toast on/off floats to the common video pattern.
    /// </summary>
    public static readonly ABVariableInt VIDEO_VIP_REQUIRED_LEVEL;
    public static readonly ABVariableFloat VIDEO_VIP_COOLDOWN;
    public static readonly ABVariableFloat VIDEO_VIP_TOAST_TIME_ON;
    public static readonly ABVariableFloat VIDEO_VIP_TOAST_TIME_OFF;

    // VIP Point Requirements

    // DEPRECATED
    public static readonly ABVariableInt VIP_POINTS_REQUIRED_LEVEL_ONE;

    /// <summary>
    /// VIP point requirements are six separate ints, level one through six, rather than an array.
    /// </summary>
    public static readonly ABVariableInt VIP_POINTS_REQUIRED_LEVEL_TWO;
    public static readonly ABVariableInt VIP_POINTS_REQUIRED_LEVEL_THREE;
    public static readonly ABVariableInt VIP_POINTS_REQUIRED_LEVEL_FOUR;
    public static readonly ABVariableInt VIP_POINTS_REQUIRED_LEVEL_FIVE;
    public static readonly ABVariableInt VIP_POINTS_REQUIRED_LEVEL_SIX;
    /// <summary>
    /// Each VIP toast kind has its own on/off float pair: level-up, timer and unlocked.
    /// </summary>
    public static readonly ABVariableFloat VIP_TOAST_LEVEL_UP_TIME_ON;
    public static readonly ABVariableFloat VIP_TOAST_LEVEL_UP_TIME_OFF;
    public static readonly ABVariableFloat VIP_TOAST_TIMER_TIME_ON;
    public static readonly ABVariableFloat VIP_TOAST_TIMER_TIME_OFF;
    public static readonly ABVariableFloat VIP_TOAST_UNLOCKED_TIME_ON;
    public static readonly ABVariableFloat VIP_TOAST_UNLOCKED_TIME_OFF;

    //-------------------------------------------------------------------------------
    // Static Initializer
    //-------------------------------------------------------------------------------

    static ABVariables()
    {
        // This runs once, before the first access to any static member, and assigns the fields in
        // textual order. No call here reads another field, so reordering lines changes no value.
        // However, an exception from any constructor call here leaves the rest unassigned and the
        // type unusable.
        LEANPLUM_METRICS_ENABLED = new ABVariableBool("SendLeanplumMetrics", true);
        LEANPLUM_DISABLED_EVENTS = new ABVariableString("DisabledMetricEvents", string.Empty);

        // Both sampling thresholds default to 100, and their keys are taken exactly as written.
        RANDOM_SAMPLING_THRESHOLD_LEANPLUM = new ABVariableInt("CyleBex.Metrics.RandomSamplingThreshold.Leanplum", 100, null, null);
        RANDOM_SAMPLING_THRESHOLD_GCMETRICS = new ABVariableInt("CyleBex.Metrics.RandomSamplingThreshold.GCMetrics", 100, null, null);

        // 3 - Make a default here.
        s_initialize_called = false;
        // Both cross-promo defaults are the literal text "uninitialized": one as a plain string
        // and one as a one-element array.
        CROSS_PROMO_VERSION = new ABVariableString("CrossPromo.CrossPromoVersion", "uninitialized");
        CROSS_PROMO_CAMPAIGN_WATERFALL = new ABVariableArrayString("CrossPromo.CrossPromoCampaignWaterfall", new[] { "uninitialized" });

        // Within each reward array, the default rises by one per star. For example,
        // ACHIEVEMENT_REWARDS_EASY_A[3] reads FourStarReward and defaults to 8.
        ACHIEVEMENT_REWARDS_EASY_A = new[]
        {
            new ABVariableInt("Achievements.Easy.OneStarReward", 5, null, null),
            new ABVariableInt("Achievements.Easy.TwoStarReward", 6, null, null),
            new ABVariableInt("Achievements.Easy.ThreeStarReward", 7, null, null),
            new ABVariableInt("Achievements.Easy.FourStarReward", 8, null, null),
            new ABVariableInt("Achievements.Easy.FiveStarReward", 9, null, null)
        };
        ACHIEVEMENT_REWARDS_MEDIUM_A = new[]
        {
            new ABVariableInt("Achievements.Medium.OneStarReward", 10, null, null),
            new ABVariableInt("Achievements.Medium.TwoStarReward", 11, null, null),
            new ABVariableInt("Achievements.Medium.ThreeStarReward", 12, null, null),
            new ABVariableInt("Achievements.Medium.FourStarReward", 13, null, null),
            new ABVariableInt("Achievements.Medium.FiveStarReward", 14, null, null)
        };
        ACHIEVEMENT_REWARDS_HARD_A = new[]
        {
            new ABVariableInt("Achievements.Hard.OneStarReward", 15, null, null),
            new ABVariableInt("Achievements.Hard.TwoStarReward", 16, null, null),
            new ABVariableInt("Achievements.Hard.ThreeStarReward", 17, null, null),
            new ABVariableInt("Achievements.Hard.FourStarReward", 18, null, null),
            new ABVariableInt("Achievements.Hard.FiveStarReward", 19, null, null)
        };

        // The B set starts higher, and the gap between difficulties grows: easy 10-14, medium
        // 16-20, hard 22-26. The A set runs 5-9, 10-14, 15-19.
        ACHIEVEMENT_REWARDS_EASY_B = new[]
        {
            new ABVariableInt("Achievements.SpaceEasy.OneStarReward", 10, null, null),
            new ABVariableInt("Achievements.SpaceEasy.TwoStarReward", 11, null, null),
            new ABVariableInt("Achievements.SpaceEasy.ThreeStarReward", 12, null, null),
            new ABVariableInt("Achievements.SpaceEasy.FourStarReward", 13, null, null),
            new ABVariableInt("Achievements.SpaceEasy.FiveStarReward", 14, null, null)
        };
        ACHIEVEMENT_REWARDS_MEDIUM_B = new[]
        {
            new ABVariableInt("Achievements.SpaceMedium.OneStarReward", 16, null, null),
            new ABVariableInt("Achievements.SpaceMedium.TwoStarReward", 17, null, null),
            new ABVariableInt("Achievements.SpaceMedium.ThreeStarReward", 18, null, null),
            new ABVariableInt("Achievements.SpaceMedium.FourStarReward", 19, null, null),
            new ABVariableInt("Achievements.SpaceMedium.FiveStarReward", 20, null, null)
        };
        ACHIEVEMENT_REWARDS_HARD_B = new[]
        {
            new ABVariableInt("Achievements.SpaceHard.OneStarReward", 22, null, null),
            new ABVariableInt("Achievements.SpaceHard.TwoStarReward", 23, null, null),
            new ABVariableInt("Achievements.SpaceHard.ThreeStarReward", 24, null, null),
            new ABVariableInt("Achievements.SpaceHard.FourStarReward", 25, null, null),
            new ABVariableInt("Achievements.SpaceHard.FiveStarReward", 26, null, null)
        };

        // Three achievement ids get overrides, defaulting to 0, 1 and 1. The collection
        // initializer calls Dictionary.Add, so a repeated id throws ArgumentException here and
        // turns into TypeInitializationException on the next use of ABVariables.
        ACHIEVEMENT_DIFFICULTY_OVERRIDE = new Dictionary<string, ABVariableInt>()
        {
            { "Achievement002", new ABVariableInt("Achievements.Bizbot101Difficulty", 0, null, null) },           // Achievement: Bizbot 101
            { "Achievement003", new ABVariableInt("Achievements.TapaholicsAnonymousDifficulty", 1, null, null) }, // Achievement: Tapaholics Anonymous
            { "Achievement008", new ABVariableInt("Achievements.HomeImprovementDifficulty", 1, null, null) }      // Achievement: Home Improvement
        };

        // The gacha pool size defaults to 20.
        ADVISOR_POOL_SIZE = new ABVariableInt("Advisors.GachaPoolSize", 20, null, null);
        ADVISOR_GACHA_CONSECUTIVE_ONE_STAR_PERCENT = new ABVariableInt("Advisors.GachaConsecutiveOneStarPercent", 10, null, null);
        ADVISOR_GACHA_CONSECUTIVE_THREE_STAR_PERCENT = new ABVariableInt("Advisors.GachaConsecutiveThreeStarPercent", 5, null, null);
        // Cooldown defaults: soft one-to-five 3, premium one-to-five 5, premium three-to-five 5.
        // The rarity-five counterparts are 10, 5 and 3.
        ADVISOR_GACHA_COOLDOWN_SOFT_ONE_FIVE = new ABVariableInt("Advisors.GachaCooldownSoftOneFive", 3, null, null);
        ADVISOR_GACHA_COOLDOWN_PREMIUM_ONE_FIVE = new ABVariableInt("Advisors.GachaCooldownPremiumOneFive", 5, null, null);
        ADVISOR_GACHA_COOLDOWN_PREMIUM_THREE_FIVE = new ABVariableInt("Advisors.GachaCooldownPremiumThreeFive", 5, null, null);
        ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_SOFT_ONE_FIVE = new ABVariableInt("Advisors.GachaCooldownRarityFiveSoftOneFive", 10, null, null);
        ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_PREMIUM_ONE_FIVE = new ABVariableInt("Advisors.GachaCooldownRarityFivePremiumOneFive", 5, null, null);
        ADVISOR_GACHA_COOLDOWN_RARITY_FIVE_PREMIUM_THREE_FIVE = new ABVariableInt("Advisors.GachaCooldownRarityFivePremiumThreeFive", 3, null, null);
        // Threshold defaults: ownership 80 and 66, spin count 3 and 3, rarity-five 20, 15 and 10.
        ADVISOR_GACHA_THRESHOLD_PREMIUM_ONE_FIVE_OWNERSHIP = new ABVariableInt("Advisors.GachaThresholdPremiumOneFiveOwnership", 80, null, null);
        ADVISOR_GACHA_THRESHOLD_PREMIUM_THREE_FIVE_OWNERSHIP = new ABVariableInt("Advisors.GachaThresholdPremiumThreeFiveOwnership", 66, null, null);
        ADVISOR_GACHA_THRESHOLD_PREMIUM_ONE_FIVE_SPIN_COUNT = new ABVariableInt("Advisors.GachaThresholdPremiumOneFiveSpinCount", 3, null, null);
        ADVISOR_GACHA_THRESHOLD_PREMIUM_THREE_FIVE_SPIN_COUNT = new ABVariableInt("Advisors.GachaThresholdPremiumThreeFiveSpinCount", 3, null, null);
        ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_SOFT_ONE_FIVE = new ABVariableInt("Advisors.GachaThresholdRarityFiveSoftOneFive", 20, null, null);
        ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_PREMIUM_ONE_FIVE = new ABVariableInt("Advisors.GachaThresholdRarityFivePremiumOneFive", 15, null, null);
        ADVISOR_GACHA_THRESHOLD_RARITY_FIVE_PREMIUM_THREE_FIVE = new ABVariableInt("Advisors.GachaThresholdRarityFivePremiumThreeFive", 10, null, null);
        // This is the same default, 86400, that the auto sale duration and the four-star duplicate
        // refund use.
        ADVISOR_GACHA_TIME_SPIN_COOLDOWN = new ABVariableFloat("Advisors.GachaTimedSpinCooldown", 86400f, null, null);
        // The weights 50 and 25 sit beside limits of 25 and 5. None of the four is derived from
        // the others.
        ADVISOR_GACHA_WEIGHT_ONE_STAR = new ABVariableInt("Advisors.GachaWeightOneStar", 50, null, null);
        ADVISOR_GACHA_WEIGHT_TWO_STAR = new ABVariableInt("Advisors.GachaWeightTwoStar", 25, null, null);
        ADVISOR_GACHA_WEIGHT_LIMIT_FOUR_STAR = new ABVariableInt("Advisors.GachaWeightLimitFourStar", 25, null, null);
        ADVISOR_GACHA_WEIGHT_LIMIT_FIVE_STAR = new ABVariableInt("Advisors.GachaWeightLimitFiveStar", 5, null, null);
        // This defaults to 0.
        ADVISOR_CITIES_PAST_ADVISOR_AVAILABLE = new ABVariableInt("Advisors.GachaCitiesPastAdvisorAvailable", 0, null, null);
        // All three product interstitial cooldowns default to 14400.
        ADVISOR_PRODUCT_INTERSTITIAL_COOLDOWN = new ABVariableFloat("Advisors.ProductInterstitialCooldown", 14400f, null, null);
        ADVISOR_PRODUCT_LUCKY_EVENT_INTERSTITIAL_COOLDOWN = new ABVariableFloat("Advisors.ProductLuckyEventInterstitialCooldown", 14400f, null, null);
        // The default is four names joined by '|', the StarterPackTwo price variants A to D.
        ADVISOR_PRODUCT_LUCKY_EVENT_PACKS = new ABVariableString("Advisors.ProductLuckyEventPacks", "StarterPackTwoPriceA|StarterPackTwoPriceB|StarterPackTwoPriceC|StarterPackTwoPriceD");
        ADVISOR_PRODUCT_KINGDOM_INTERSTITIAL_COOLDOWN = new ABVariableFloat("Advisors.ProductKingdomInterstitialCooldown", 14400f, null, null);
        ADVISOR_PRODUCT_NOTICE_AVAILABLE = new ABVariableBool("Advisors.ProductNoticeAvailable", true);
        // This uses the two-argument int form with default 5. Other unlock levels here use the
        // same short form.
        ADVISOR_PRODUCT_NOTICE_AVAILABLE_REQUIRED_LEVEL = new ABVariableInt("Advisors.ProductNoticeAvailableUnlockLevel", 5);
        // Shop costs climb 30, 125, 400, 750 from one to four stars, and the separate coefficient
        // defaults to 1.2.
        ADVISOR_SHOP_COST_ONE_STAR = new ABVariableInt("Advisors.ShopCostOneStar", 30, null, null);
        ADVISOR_SHOP_COST_TWO_STAR = new ABVariableInt("Advisors.ShopCostTwoStar", 125, null, null);
        ADVISOR_SHOP_COST_THREE_STAR = new ABVariableInt("Advisors.ShopCostThreeStar", 400, null, null);
        ADVISOR_SHOP_COST_FOUR_STAR = new ABVariableInt("Advisors.ShopCostFourStar", 750, null, null);
        ADVISOR_SHOP_COST_COEFFICIENT = new ABVariableFloat("Advisors.ShopCostCoefficient", 1.2f, null, null);
        // The spin-again and premium spin defaults match in pairs: 50 for one-to-five and 500 for
        // three-to-five. The soft spin defaults to 100000, and the premium one-to-five cost reads
        // the key Advisors.SpinPremiumCost.
        ADVISOR_SPIN_AGAIN_ONE_FIVE_COST = new ABVariableFloat("Advisors.SpinAgainOneToFiveCost", 50f, null, null);
        ADVISOR_SPIN_AGAIN_THREE_TO_FIVE_COST = new ABVariableFloat("Advisors.SpinAgainThreeToFiveCost", 500f, null, null);
        ADVISOR_SPIN_SOFT_COST = new ABVariableFloat("Advisors.SpinSoftCost", 100000f, null, null);
        ADVISOR_SPIN_PREMIUM_ONE_FIVE_COST = new ABVariableFloat("Advisors.SpinPremiumCost", 50f, null, null);
        ADVISOR_SPIN_PREMIUM_THREE_TO_FIVE_COST = new ABVariableFloat("Advisors.SpinPremiumThreeToFiveCost", 500f, null, null);
        // Refund defaults step by 21600 from one to four stars (21600, 43200, 64800, 86400). The
        // five-star value then jumps to 172800, twice the four-star value.
        ADVISOR_DUPLICATE_REFUND_COEFFICIENTS = new ABVariableFloat[5];
        ADVISOR_DUPLICATE_REFUND_COEFFICIENTS[0] = new ABVariableFloat("Advisors.DuplicateRefund.OneStar", 21600f);
        ADVISOR_DUPLICATE_REFUND_COEFFICIENTS[1] = new ABVariableFloat("Advisors.DuplicateRefund.TwoStar", 43200f);
        ADVISOR_DUPLICATE_REFUND_COEFFICIENTS[2] = new ABVariableFloat("Advisors.DuplicateRefund.ThreeStar", 64800f);
        ADVISOR_DUPLICATE_REFUND_COEFFICIENTS[3] = new ABVariableFloat("Advisors.DuplicateRefund.FourStar", 86400f);
        ADVISOR_DUPLICATE_REFUND_COEFFICIENTS[4] = new ABVariableFloat("Advisors.DuplicateRefund.FiveStar", 172800f);

        // Only index 0 has a default list: four advisor ids separated by comma and space. The
        // Space and C_ slots default to empty strings.
        ADVISOR_FIRST_FEW_UNLOCKED = new[]
        {
            new ABVariableString("Advisors.FirstFewUnlocked", "proto_advisor_062, proto_advisor_031, proto_advisor_098, proto_advisor_010"),
            new ABVariableString("Advisors.SpaceFirstFewUnlocked", string.Empty),
            new ABVariableString("Advisors.C_FirstFewUnlocked", string.Empty)
        };

        // The defaults 35, 35, 20, 9 and 1 sum to 100, so the five-star weight of 1 is one part in
        // 100 of the total.
        ADVISOR_PREMIUM_ONE_TO_FIVE_WEIGHTS = new[]
        {
            new ABVariableInt("Advisors.WinningWeightPremiumOneToFive.OneStar", 35, null, null),
            new ABVariableInt("Advisors.WinningWeightPremiumOneToFive.TwoStar", 35, null, null),
            new ABVariableInt("Advisors.WinningWeightPremiumOneToFive.ThreeStar", 20, null, null),
            new ABVariableInt("Advisors.WinningWeightPremiumOneToFive.FourStar", 9, null, null),
            new ABVariableInt("Advisors.WinningWeightPremiumOneToFive.FiveStar", 1, null, null)
        };

        // There are three entries: index 0 is three-star and index 2 is five-star. The defaults
        // 40, 40 and 20 also sum to 100.
        ADVISOR_PREMIUM_THREE_TO_FIVE_WEIGHTS = new[]
        {
            new ABVariableInt("Advisors.WinningWeightThreeToFive.ThreeStar", 40, null, null),
            new ABVariableInt("Advisors.WinningWeightThreeToFive.FourStar", 40, null, null),
            new ABVariableInt("Advisors.WinningWeightThreeToFive.FiveStar", 20, null, null)
        };

        // These soft weights read the Advisors.WinningWeight.* keys. Their defaults sum to 200
        // (100 + 60 + 30 + 9 + 1), not 100 like the premium sets.
        ADVISOR_SOFT_ONE_TO_FIVE_WEIGHTS = new[]
        {
            new ABVariableInt("Advisors.WinningWeight.OneStar", 100, null, null),     // DEPRECATED
            new ABVariableInt("Advisors.WinningWeight.TwoStar", 60, null, null),      // DEPRECATED
            new ABVariableInt("Advisors.WinningWeight.ThreeStar", 30, null, null),    // DEPRECATED
            new ABVariableInt("Advisors.WinningWeight.FourStar", 9, null, null),      // DEPRECATED
            new ABVariableInt("Advisors.WinningWeight.FiveStar", 1, null, null)       // DEPRECATED
        };

        // If SALE_DELAY is going to be set in the future it should start out higher and auto send will reduce
        ADVISOR_GACHA_SALE_AUTO_DELAY_SALE = new ABVariableFloat("GachaSales.AutoSales.VisibleSaleLatencyTime", 604800f, null, null);

        // The spin latency matches the visible-sale latency at 604800. The sale duration is 86400,
        // and the session threshold of 3 is a separate int.
        ADVISOR_GACHA_SALE_AUTO_DELAY_SPIN = new ABVariableFloat("GachaSales.AutoSales.SpinLatencyTime", 604800f, null, null);
        ADVISOR_GACHA_SALE_AUTO_DURATION = new ABVariableFloat("GachaSales.AutoSales.SaleDuration", 86400f, null, null);
        ADVISOR_GACHA_SALE_AUTO_SESSION_THRESHOLD = new ABVariableInt("GachaSales.AutoSales.SpinLatencySessions", 3, null, null);
        // The sale end date defaults to an empty string, as does the gem sale end date further
        // down.
        ADVISOR_GACHA_SALE_END_DATE = new ABVariableString("GachaSales.EndDate", string.Empty);
        ADVISOR_GACHA_SALE_INTERSTITIAL_COOLDOWN = new ABVariableFloat("GachaSales.InterstitialCooldown", 14400f, null, null);
        // The key ends in Seconds, so 604800 is seven days (7 × 86400).
        ADVISOR_GACHA_SALE_NEW_USER_RESTRICTION_TIME = new ABVariableFloat("GachaSales.NewUserRestrictionSeconds", 604800f, null, null);
        ADVISOR_GACHA_SALE_REQUIRED_LEVEL = new ABVariableInt("GachaSales.UnlockLevel", 9);
        // Sale prices are exactly half the regular ADVISOR_SPIN_* defaults: 25 against 50 and 250
        // against 500, for both spin and spin-again.
        ADVISOR_GACHA_SALE_SPIN_AGAIN_ONE_FIVE_COST = new ABVariableFloat("GachaSales.SpinAgainOneToFiveCost", 25f, null, null);
        ADVISOR_GACHA_SALE_SPIN_AGAIN_THREE_TO_FIVE_COST = new ABVariableFloat("GachaSales.SpinAgainThreeToFiveCost", 250f, null, null);
        ADVISOR_GACHA_SALE_SPIN_PREMIUM_ONE_FIVE_COST = new ABVariableFloat("GachaSales.SpinPremiumOneToFiveCost", 25f, null, null);
        ADVISOR_GACHA_SALE_SPIN_PREMIUM_THREE_TO_FIVE_COST = new ABVariableFloat("GachaSales.SpinPremiumThreeToFiveCost", 250f, null, null);
        // The cutoffs default to 1 and 149. The three spinner-group flags below all default to
        // true, so the default targeting admits all three groups.
        ADVISOR_GACHA_SALE_TARGETING_CUTOFF_BOTTOM = new ABVariableInt("GachaSales.TargetingGroups.BottomCutoff", 1, null, null);
        ADVISOR_GACHA_SALE_TARGETING_CUTOFF_TOP = new ABVariableInt("GachaSales.TargetingGroups.TopCutoff", 149, null, null);
        ADVISOR_GACHA_SALE_TARGETING_SPIN_NONE = new ABVariableBool("GachaSales.TargetingGroups.NonSpinners", true);
        ADVISOR_GACHA_SALE_TARGETING_SPIN_MEDIUM = new ABVariableBool("GachaSales.TargetingGroups.MediumSpinners", true);
        ADVISOR_GACHA_SALE_TARGETING_SPIN_HEAVY = new ABVariableBool("GachaSales.TargetingGroups.HeavySpinners", true);
        // The toast on and off defaults, 120 and 180, equal the cross-promo toast defaults.
        ADVISOR_GACHA_SALE_TOAST_TIME_ON = new ABVariableFloat("GachaSales.ToastOnTime", 120.0f, null, null);
        ADVISOR_GACHA_SALE_TOAST_TIME_OFF = new ABVariableFloat("GachaSales.ToastOffTime", 180.0f, null, null);
        // The cloud save heartbeat defaults to 300.
        CLOUD_SAVE_HEARTBEAT_DURATION = new ABVariableFloat("CloudSave.HeartbeatDuration", 300.0f, null, null);

        // Every bool in this coupon block defaults to false. Each one is read from its own
        // Coupons.* key.
        COUPON_ADVISORS = new ABVariableBool("Coupons.Advisors.Enabled", false);
        // The advisor collect range defaults to 3 to 3. The crate range below has the same
        // defaults.
        COUPON_ADVISORS_MIN = new ABVariableInt("Coupons.Advisors.CollectRangeMin", 3, null, null);
        COUPON_ADVISORS_MAX = new ABVariableInt("Coupons.Advisors.CollectRangeMax", 3, null, null);
        COUPON_AVAILABILITY_BOGO = new ABVariableBool("Coupons.CouponsEnabled.BOGO", false);
        COUPON_AVAILABILITY_DISCOUNT = new ABVariableBool("Coupons.CouponsEnabled.Discount", false);
        COUPON_DURING_SALE = new ABVariableBool("Coupons.GrantDuringGemSale", false);
        COUPON_FIRST_TYPE = new ABVariableString("Coupons.FirstCouponType", "BOGO");
        COUPON_IAP = new ABVariableBool("Coupons.IAP.Enabled", false);
        // The key ends in WaitSeconds, so 1209600 is fourteen days (14 × 86400).
        COUPON_IAP_COOLDOWN = new ABVariableFloat("Coupons.IAP.WaitSeconds", 1209600f, null, null);
        COUPON_IAP_FIRST_PURCHASE = new ABVariableBool("Coupons.IAP.DisplayOnFirstPurchase", false);
        COUPON_IAP_MIN = new ABVariableInt("Coupons.IAP.CouponRangeMin", 1, null, null);
        COUPON_IAP_MAX = new ABVariableInt("Coupons.IAP.CouponRangeMax", 1, null, null);
        COUPON_LAYOUT_BUY = new ABVariableBool("Coupons.ShowBuyButton", false);
        // The BOGO price offset defaults to 0 and the discount offset to 1.
        COUPON_PRICE_TIER_OFFSET_BOGO = new ABVariableInt("Coupons.PricePointModifiers.BOGO", 0, null, null);
        COUPON_PRICE_TIER_OFFSET_DISCOUNT = new ABVariableInt("Coupons.PricePointModifiers.Discount", 1, null, null);
        // The coupon unlock level uses the four-argument form, unlike the two-argument short form
        // used for some other unlock levels.
        COUPON_REQUIRED_LEVEL = new ABVariableInt("Coupons.UnlockLevel", 5, null, null);
        COUPON_REWARD_CRATES = new ABVariableBool("Coupons.Crates.Enabled", false);
        COUPON_REWARD_CRATES_MIN = new ABVariableInt("Coupons.Crates.CollectRangeMin", 3, null, null);
        COUPON_REWARD_CRATES_MAX = new ABVariableInt("Coupons.Crates.CollectRangeMax", 3, null, null);
        // Both weights are 75, so by default each type gets an equal share of their combined 150.
        COUPON_WEIGHT_BOGO = new ABVariableInt("Coupons.Weight.BOGO", 75, null, null);
        COUPON_WEIGHT_DISCOUNT = new ABVariableInt("Coupons.Weight.Discount", 75, null, null);
        // The coupon toast is on for 15 and off for 300.
        COUPON_TOAST_TIME_ON = new ABVariableFloat("Coupons.ToastTimeOn", 15.0f, null, null);
        COUPON_TOAST_TIME_OFF = new ABVariableFloat("Coupons.ToastTimeOff", 300.0f, null, null);

        // The cross-promo unlock level uses the two-argument form with a default of 5.
        CROSS_PROMO_REQUIRED_LEVEL = new ABVariableInt("CrossPromo.UnlockLevel", 5);
        CROSS_PROMO_TOAST_ENABLED = new ABVariableBool("CrossPromo.ToastOn", true);
        CROSS_PROMO_TOAST_TIME_OFF = new ABVariableFloat("CrossPromo.ToastOffTime", 180.0f, null, null);
        CROSS_PROMO_TOAST_TIME_ON = new ABVariableFloat("CrossPromo.ToastOnTime", 120.0f, null, null);

        // The spawn multiplier defaults to 1, and both daily premium limits below default to 10.
        CURRENCY_PREMIUM_SPAWN_RATE_MULTIPLIER = new ABVariableFloat("CurrencyPremium.SpawnRateMultiplier", 1f, null, null);
        CURRENCY_PREMIUM_DAILY_LIMIT_LUCKY_EVENT = new ABVariableInt("CurrencyPremium.DailyLimitLukcyEvent", 10, null, null);
        CURRENCY_PREMIUM_DAILY_LIMIT_TAP = new ABVariableInt("CurrencyPremium.DailyLimitTap", 10, null, null);

        // The call-to-action default wraps its words in bracket tags. The whole value, tags
        // included, is replaced by whatever string the key supplies.
        CURRENCY_PREMIUM_SALE_CTA = new ABVariableString("GemSale.GemSaleCTA", "[067ce0][b]FREE Gems[/b][-] [051928]with any purchase![-]");
        CURRENCY_PREMIUM_SALE_END_DATE = new ABVariableString("GemSale.EndDate", string.Empty);
        // The key ends in Seconds, so 604800 is seven days, the same as the gacha sale
        // restriction.
        CURRENCY_PREMIUM_SALE_NEW_USER_RESTRICTION_TIME = new ABVariableFloat("GemSale.NewUserRestrictionSeconds", 604800f, null, null);
        CURRENCY_PREMIUM_SALE_INTERSTITIAL_COOLDOWN = new ABVariableFloat("GemSale.InterstitialCooldown", 14400f, null, null);
        // Defaults: pulse 30, unlock level 5, warning time 900.
        CURRENCY_PREMIUM_SALE_PULSE_TIME = new ABVariableFloat("GemSale.PulseTime", 30f, null, null);
        CURRENCY_PREMIUM_SALE_REQUIRED_LEVEL = new ABVariableInt("GemSale.LevelLock", 5, null, null);
        CURRENCY_PREMIUM_SALE_WARNING_TIME = new ABVariableFloat("GemSale.WarningTime", 900f, null, null);

        // The gift amounts are keyed One to Eight and live under Shop.Extra keys rather than
        // GemSale keys. The same eight words key SHOP_EXTRA_CURRENCY_PREMIUM.
        CURRENCY_PREMIUM_SALE_GIFT_AMOUNTS = new Dictionary<string, ABVariableInt>()
        {
            { "One", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantOne", 15, null, null) },
            { "Two", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantTwo", 50, null, null) },
            { "Three", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantThree", 105, null, null) },
            { "Four", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantFour", 180, null, null) },
            { "Five", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantFive", 375, null, null) },
            { "Six", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantSix", 975, null, null) },
            { "Seven", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantSeven", 30, null, null) },
            { "Eight", new ABVariableInt("Shop.Extra.GiftCurrencyPremiumVariantEight", 30, null, null) }
        };

        // The subscription is disabled by default with a daily amount of 75. Its interstitial
        // delay key ends in Seconds, so 86400 is one day.
        CURRENCY_PREMIUM_SUBSCRIPTION_AMOUNT = new ABVariableInt("GemSubscription.DailyAmount", 75, null, null);
        CURRENCY_PREMIUM_SUBSCRIPTION_ENABLED = new ABVariableBool("GemSubscription.Enabled", false);
        CURRENCY_PREMIUM_SUBSCRIPTION_INTERSTITIAL_COOLDOWN = new ABVariableFloat("GemSubscription.InterstitialDelaySeconds", 86400f, null, null);
        // Twenty is one of the price words also used in SHOP_IAP_PACK_PRICE_TIER_START (One, Five,
        // Ten, Twenty, Fifty, Hundred).
        CURRENCY_PREMIUM_SUBSCRIPTION_PRICE_TIER_MAX = new ABVariableString("GemSubscription.MaxPriceTier", "Twenty");
        CURRENCY_PREMIUM_SUBSCRIPTION_REQUIRED_LEVEL = new ABVariableInt("GemSubscription.UnlockLevel", 5, null, null);
        // The subscription toast is on for 30 and off for 300.
        CURRENCY_PREMIUM_SUBSCRIPTION_TOAST_TIME_ON = new ABVariableFloat("GemSubscription.ToastOnTime", 30f, null, null);
        CURRENCY_PREMIUM_SUBSCRIPTION_TOAST_TIME_OFF = new ABVariableFloat("GemSubscription.ToastOffTime", 300f, null, null);

        // FirstRewards holds seven '|'-separated names and TotalDays defaults to 7, so the default
        // list has one entry per day. Changing one default without the other leaves them different
        // lengths.
        DAILY_GIFT_FINAL_DAY_RESET = new ABVariableBool("DailyGift.FinalDayReset", true);
        DAILY_GIFT_FIRST_REWARDS = new ABVariableString("DailyGift.FirstRewards", "GachaSoftOneFive|CurrencyPremium|ProfitBoostRefill|CurrencySoft|CurrencyPremium|ProfitBoostRefill|GachaSoftOneFive");
        DAILY_GIFT_TOTAL_DAYS = new ABVariableInt("DailyGift.TotalDays", 7, null, null);

        DEBUG_ALLOW_TIME_CHEATING = new ABVariableBool("Debug.AllowTimeCheating", false);
        FEEDBACK_FAIL_LIMIT = new ABVariableInt("Feedback.FailLimit", 3, null, null);
        FEEDBACK_RECIPIENT_EMAIL = new ABVariableString("Feedback.RecipientEmail", "support@mail.example");
        FEEDBACK_SENDER_EMAIL = new ABVariableString("Feedback.SenderEmail", "feedback@mail.example");
        FEEDBACK_SENDER_HOST = new ABVariableString("Feedback.SenderHost", "email-smtp.us-east-1.amazonaws.com");
        FEEDBACK_SENDER_PASSWORD = new ABVariableString("Feedback.SenderPassword", string.Empty);
        FEEDBACK_SENDER_PORT = new ABVariableInt("Feedback.SenderPort", 587, null, null);
        FEEDBACK_SENDER_USER_NAME = new ABVariableString("Feedback.SenderUserName", string.Empty);

        // All five festival strings default to empty.
        FESTIVAL_TYPE = new ABVariableString("Festivals.FestivalType", string.Empty);
        FESTIVAL_DATE_PREVIEW = new ABVariableString("Festivals.DatePreview", string.Empty);
        FESTIVAL_DATE_ACTIVE = new ABVariableString("Festivals.DateActive", string.Empty);
        FESTIVAL_DATE_CONCLUDING = new ABVariableString("Festivals.DateConcluding", string.Empty);
        FESTIVAL_DATE_END = new ABVariableString("Festivals.DateEnd", string.Empty);
        // The video reward bounds default to 100 and 150.
        FESTIVAL_VIDEO_REWARD_MIN = new ABVariableInt("Festivals.VideoRewardMin", 100, null, null);
        FESTIVAL_VIDEO_REWARD_MAX = new ABVariableInt("Festivals.VideoRewardMax", 150, null, null);

        // Each franchise array holds one Earth entry. The cost and income bases use the
        // two-argument form with the int literal 5, which converts implicitly to float.
        GAME_BALANCE_FRANCHISE_COST_BASE = new[] { new ABVariableFloat("GameBalance.EarthBusiness1InitialCost", 5) };
        GAME_BALANCE_FRANCHISE_COST_COEFFICIENT = new[] { new ABVariableFloat("GameBalance.EarthBusinessBaseInitialCostMultiplier", 23.0f, null, null) };
        GAME_BALANCE_FRANCHISE_INCOME_BASE = new[] { new ABVariableFloat("GameBalance.EarthBusiness1BaseProfit", 5) };
        GAME_BALANCE_FRANCHISE_INCOME_COEFFICIENT = new[] { new ABVariableFloat("GameBalance.EarthBusinessBaseProfitMultiplier", 5.35f, null, null) };
        // The upgrade coefficient base defaults to 1.13 and its decay to 0.0015.
        GAME_BALANCE_FRANCHISE_UPGRADE_COEFFICIENT_BASE = new[] { new ABVariableFloat("GameBalance.EarthBusiness1UpgradeCoefficient", 1.13f, null, null) };
        GAME_BALANCE_FRANCHISE_UPGRADE_COEFFICIENT_DECAY = new[] { new ABVariableFloat("GameBalance.EarthBusinessUpgradeCoefficientDecay", 0.0015f, null, null) };
        // Costs are '|'-separated strings in exponent notation, starting at 0.0 and rising. Earth
        // and Space have seven entries each but Jungle has six, and slot 2 here is Jungle, not C_.
        GAME_BALANCE_HOUSE_COSTS = new[]
        {
            new ABVariableString("GameBalance.HouseCosts", "0.0|1.50e+6|3.75e+11|2.5e+17|1.5e+23|2.5e+28|1.0e+35"),
            new ABVariableString("GameBalance.SpaceHouseCosts", "0.0|5.00e+7|2.50e+13|1.5e+19|2.5e+25|5.0e+31|2.0e+42"),
            new ABVariableString("GameBalance.JungleHouseCosts", "0.0|2.5e+11|8.125e+17|9.0e+24|7.5e+31|1.7e+38")
        };

        // The gold empire flag defaults to false. Ticket costs default to 50 and 150, and the
        // unlock business to 26.
        GOLD_EMPIRE_AVAILABLE = new ABVariableBool("GoldEmpire.IsAvailable", false);
        GOLD_EMPIRE_PRODUCT_PREMIUM_COST_ONE = new ABVariableFloat("GoldEmpire.PremiumCurrencyTicketCostSmall", 50, null, null);
        GOLD_EMPIRE_PRODUCT_PREMIUM_COST_TWO = new ABVariableFloat("GoldEmpire.PremiumCurrencyTicketCostBig", 150, null, null);
        GOLD_EMPIRE_UNLOCK_FRANCHISE = new ABVariableInt("GoldEmpire.UnlockBusiness", 26, null, null);
        // The gold empire toast is on for 10 and off for 180.
        GOLD_EMPIRE_TOAST_TIME_ON = new ABVariableFloat("GoldEmpire.ToastOnTime", 10, null, null);
        GOLD_EMPIRE_TOAST_TIME_OFF = new ABVariableFloat("GoldEmpire.ToastOffTime", 180, null, null);
        // Index 0 is the small multiplier (1.5) and index 1 the large one (5).
        GOLD_EMPIRE_PRODUCT_PREMIUM_AMOUNT_MULTIPLIER = new ABVariableFloat[]
        {
            new ABVariableFloat("GoldEmpire.PremiumAmountMultiplierSmall", 1.5f, null, null),
            new ABVariableFloat("GoldEmpire.PremiumAmountMultiplierLarge", 5, null, null)
        };
        // The soft ticket amount is the string "100" in all three lineage slots.
        GOLD_EMPIRE_PRODUCT_SOFT_AMOUNT_BASE = new[]
        {
            new ABVariableString("GoldEmpire.EarthSoftCurrencyTicketAmount", "100"),
            new ABVariableString("GoldEmpire.SpaceSoftCurrencyTicketAmount", "100"),
            new ABVariableString("GoldEmpire.C_SoftCurrencyTicketAmount", "100")
        };
        GOLD_EMPIRE_PRODUCT_SOFT_AMOUNT_MULTIPLIER = new[]
        {
            new ABVariableFloat("GoldEmpire.EarthSoftCurrencyTicketMultiplier", 5, null, null),
            new ABVariableFloat("GoldEmpire.SpaceSoftCurrencyTicketMultiplier", 5, null, null),
            new ABVariableFloat("GoldEmpire.C_SoftCurrencyTicketMultiplier", 5, null, null)
        };
        // The base costs are exponent-form strings that fall by lineage: Earth 1e+38, Space 1e+08,
        // C_ 1e+05. Each cost multiplier below is 1000.
        GOLD_EMPIRE_PRODUCT_SOFT_COST_BASE = new[]
        {
            new ABVariableString("GoldEmpire.EarthSoftCurrencyBaseCost", "1e+38"),
            new ABVariableString("GoldEmpire.SpaceSoftCurrencyBaseCost", "1e+08"),
            new ABVariableString("GoldEmpire.C_SoftCurrencyBaseCost", "1e+05")
        };
        GOLD_EMPIRE_PRODUCT_SOFT_COST_MULTIPLIER = new[]
        {
            new ABVariableFloat("GoldEmpire.EarthSoftCurrencyCostMultiplier", 1000, null, null),
            new ABVariableFloat("GoldEmpire.SpaceSoftCurrencyCostMultiplier", 1000, null, null),
            new ABVariableFloat("GoldEmpire.C_SoftCurrencyCostMultiplier", 1000, null, null)
        };

        // Caching and interstitials as a whole both default to enabled.
        INTERSTITIALS_CACHING_ENABLED = new ABVariableBool("Interstitials.CachingEnabled", true);
        // Three separate cooldowns (external, idle and global popup) each default to 60.
        INTERSTITIALS_COOLDOWN_EXTERNAL = new ABVariableFloat("Interstitials.External.InterstitialCooldown", 60.0f, null, null);
        INTERSTITIALS_COOLDOWN_IDLE = new ABVariableFloat("Interstitials.IdleCooldown", 60.0f, null, null);
        INTERSTITIALS_COOLDOWN_POPUP = new ABVariableFloat("Interstitials.GlobalPopupCooldown", 60.0f, null, null);
        INTERSTITIALS_ENABLED = new ABVariableBool("Interstitials.EnableInterstitials", true);
        // Every external-availability flag in this run defaults to true except the lucky-event
        // timer one, which is false.
        INTERSTITIALS_EXTERNAL_AVAILABLE_BUY_HOUSE = new ABVariableBool("Interstitials.ExternalAvailable.BuyHouse", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_GAME_START = new ABVariableBool("Interstitials.ExternalAvailable.GameStart", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_GAME_QUIT = new ABVariableBool("Interstitials.ExternalAvailable.GameQuit", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_IDLE = new ABVariableBool("Interstitials.ExternalAvailable.Idle", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_AD_DECLINED = new ABVariableBool("Interstitials.ExternalAvailable.LuckyEventAdDeclined", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_LUMP_SUM = new ABVariableBool("Interstitials.ExternalAvailable.LuckyEventLumpSum", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_TIMER = new ABVariableBool("Interstitials.ExternalAvailable.LuckyEventTimer", false);
        INTERSTITIALS_EXTERNAL_AVAILABLE_OPEN_ACHIEVEMENTS = new ABVariableBool("Interstitials.ExternalAvailable.OpenAchievements", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_OPEN_STATS = new ABVariableBool("Interstitials.ExternalAvailable.OpenStats", true);
        // Key and field names differ here: the gacha dismiss flag reads DeclineGacha, the prestige
        // screen reads ExitBizbots, and the rebuild flag reads ExitInstantRebuild while its
        // waterfall reads ExitRebuild.
        INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_ADVISOR_GACHA_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.DeclineGacha", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_CONFIRMATION_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitConfirmation", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_NOT_ENOUGH_CURRENCY_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitNotEnoughCurrency", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_PROFIT_BOOST_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitProfitBoost", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_REBUILD_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitInstantRebuild", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_ADVISOR_SELECTION_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitAdvisorSelection", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_MENU_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitMenu", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_PRESTIGE_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitBizbots", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_SETTINGS_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitSettings", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_SHOP_DISMISS = new ABVariableBool("Interstitials.ExternalAvailable.ExitShop", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_SWAP_ADVISOR = new ABVariableBool("Interstitials.ExternalAvailable.SwapAdvisor", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_TOAST_HOUSE = new ABVariableBool("Interstitials.ExternalAvailable.TapHouseToast", true);
        INTERSTITIALS_EXTERNAL_AVAILABLE_TOAST_LUCKY_EVENT = new ABVariableBool("Interstitials.ExternalAvailable.TapLuckyEventToast", true);
        // The external and global caps share defaults: a window of 86400 and a limit of 5.
        INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_TIME = new ABVariableFloat("Interstitials.External.TimedCapDuration", 86400f, null, null);
        INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_LIMIT = new ABVariableInt("Interstitials.External.TimedCap", 5, null, null);
        INTERSTITIALS_GLOBAL_FREQUENCY_CAP_TIME = new ABVariableFloat("Interstitials.GlobalTimedCapDuration", 86400f, null, null);
        INTERSTITIALS_GLOBAL_FREQUENCY_CAP_LIMIT = new ABVariableInt("Interstitials.GlobalTimedCap", 5, null, null);
        // Coarse location requests default to on.
        INTERSTITIALS_REQUEST_COARSE_LOCATION = new ABVariableBool("Interstitials.RequestCoarseLocation", true);

        // The external interstitial unlock level is 12 and the internal one 7. Both use the
        // two-argument form.
        INTERSTITIALS_REQUIRED_LEVEL_EXTERNAL = new ABVariableInt("Interstitials.UnlockLevel", 12);
        INTERSTITIALS_REQUIRED_LEVEL_INTERNAL = new ABVariableInt("Interstitials.InternalUnlockLevel", 7);
        // Most waterfalls default to an empty string. Only ExitSettings, ExitMenu and
        // ExitAdvisorSelection carry popup names.
        INTERSTITIALS_WATERFALL_ADVISOR_SWAP = new ABVariableString("Interstitials.Waterfall.SwapAdvisor", string.Empty);
        INTERSTITIALS_WATERFALL_BUY_HOUSE = new ABVariableString("Interstitials.Waterfall.BuyHouse", string.Empty);
        INTERSTITIALS_WATERFALL_GAME_START = new ABVariableString("Interstitials.Waterfall.GameStart", string.Empty);
        INTERSTITIALS_WATERFALL_IDLE = new ABVariableString("Interstitials.Waterfall.Idle", string.Empty);
        INTERSTITIALS_WATERFALL_LUCKY_EVENT_AD_DECLINED = new ABVariableString("Interstitials.Waterfall.LuckyEventAdDeclined", string.Empty);
        INTERSTITIALS_WATERFALL_LUCKY_EVENT_LUMP_SUM = new ABVariableString("Interstitials.Waterfall.LuckyEventLumpSum", string.Empty);
        INTERSTITIALS_WATERFALL_LUCKY_EVENT_TIMER = new ABVariableString("Interstitials.Waterfall.LuckyEventTimer", string.Empty);
        INTERSTITIALS_WATERFALL_POPUP_ACHIEVEMENTS_SHOW = new ABVariableString("Interstitials.Waterfall.OpenAchievements", string.Empty);
        INTERSTITIALS_WATERFALL_POPUP_ADVISOR_GACHA_DISMISS = new ABVariableString("Interstitials.Waterfall.DeclineGacha", string.Empty);
        INTERSTITIALS_WATERFALL_POPUP_CONFIRMATION_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitConfirmation", string.Empty);
        INTERSTITIALS_WATERFALL_POPUP_NOT_ENOUGH_CURRENCY_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitNotEnoughCurrency", string.Empty);
        INTERSTITIALS_WATERFALL_POPUP_PROFIT_BOOST_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitProfitBoost", string.Empty);
        INTERSTITIALS_WATERFALL_POPUP_REBUILD_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitRebuild", string.Empty);
        INTERSTITIALS_WATERFALL_POPUP_SETTINGS_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitSettings", "PopupFacebookInfo");
        INTERSTITIALS_WATERFALL_POPUP_STATS_SHOW = new ABVariableString("Interstitials.Waterfall.OpenStats", string.Empty);
        // This is the one multi-name waterfall default: three popup names separated by commas, not
        // pipes.
        INTERSTITIALS_WATERFALL_SCREEN_ADVISORS_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitAdvisorSelection", "PopupCurrencyPremiumSale,PopupStarterPack,PopupMidasTap");
        INTERSTITIALS_WATERFALL_SCREEN_MENU_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitMenu", "PopupFacebookInfo");
        INTERSTITIALS_WATERFALL_SCREEN_PRESTIGE_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitBizbots", string.Empty);
        INTERSTITIALS_WATERFALL_SCREEN_SHOP_DISMISS = new ABVariableString("Interstitials.Waterfall.ExitShop", string.Empty);
        INTERSTITIALS_WATERFALL_TOAST_HOUSE = new ABVariableString("Interstitials.Waterfall.TapHouseToast", string.Empty);
        INTERSTITIALS_WATERFALL_TOAST_LUCKY_EVENT = new ABVariableString("Interstitials.Waterfall.TapLuckyEventToast", string.Empty);

        // The lineage letter C matches the A, B and C suffixes on the
        // Prestige.MinimumAmountLineage keys.
        LINEAGE_MAX_AVAILABLE = new ABVariableString("Lineage.MaxAvailable", "C");

        // There are seven '|'-separated tiers. In each, the second number exceeds the first: 45 90
        // through 450 600.
        LUCKY_EVENTS_COOLDOWN_TIERS = new ABVariableString("LuckyEvents.CooldownTiers", "45 90|75 120|120 180|180 240|240 300|300 450|450 600");
        // The decline limit defaults to 3 under the AdCooldown key.
        LUCKY_EVENTS_DECLINE_LIMIT = new ABVariableInt("LuckyEvents.AdCooldown", 3, null, null);
        LUCKY_EVENTS_DOUBLING_AVAILABLE = new ABVariableBool("LuckyEvents.GemDoublingActive", false);
        LUCKY_EVENTS_DOUBLING_COST = new ABVariableInt("LuckyEvents.GemDoublingCost", 1, null, null);
        LUCKY_EVENTS_ENABLED = new ABVariableBool("LuckyEvents.LuckyEventsEnabled", true);
        // There are three '|'-separated entries, each made of five comma-separated fields. Only
        // the third entry ends in IncentVideo rather than None.
        LUCKY_EVENTS_FIRST = new ABVariableString("LuckyEvents.FirstRewards", "CurrencySoft,Big,120.0,0.0,None|MaturationIncome,Big,5.0,30.0,None|TapCrit,Big,10.0,30.0,IncentVideo");
        LUCKY_EVENTS_INCENT_ENABLED = new ABVariableBool("LuckyEvents.IncentEnabled", true);
        LUCKY_EVENTS_INCENT_REQUIRED_LEVEL = new ABVariableInt("LuckyEvents.VideoDoubleUnlockLevel", 5, null, null);
        LUCKY_EVENTS_INTRO_BUILDING = new ABVariableInt("LuckyEvents.IntroBuilding", 5, null, null);
        // The incentive cooldown min and max default to 0 and 2.
        LUCKY_EVENTS_INCENT_COOLDOWN_MIN = new ABVariableInt("LuckyEvents.AdCooldownMin", 0, null, null);
        LUCKY_EVENTS_INCENT_COOLDOWN_MAX = new ABVariableInt("LuckyEvents.AdCooldownMax", 2, null, null);
        LUCKY_EVENTS_LOCALIZATION_KEY = new ABVariableString("LuckyEvents.LocalizationKey", "DISPLAY_NAME_LUCKY_EVENT_A");
        LUCKY_EVENTS_NON_CONVERTER = new ABVariableBool("LuckyEvents.NonConverter", false);
        LUCKY_EVENTS_POPUP_HIDE_DISMISS = new ABVariableBool("LuckyEvents.OnlyConfirmationButtonsVisible", false);
        // Video weight tuning: a reduction of 5 when shown, an increase of 5 when watched, and a
        // cap of 200.
        LUCKY_EVENTS_SHOW_VIDEO_WEIGHT_REDUCTION = new ABVariableInt("LuckyEvents.ShowVideoWeightReduction", 5, null, null);
        LUCKY_EVENTS_STARTING_COOLDOWN_TIER = new ABVariableInt("LuckyEvents.StartingCooldownLevel", 1, null, null);
        // Toast cue defaults: delay 0.075, diameter 16 (an int), frequency 1, visible time 0.15.
        LUCKY_EVENTS_TOAST_CUE_DELAY = new ABVariableFloat("LuckyEvents.ToastCueDelay", 0.075f, null, null);
        LUCKY_EVENTS_TOAST_CUE_DIAMETER = new ABVariableInt("LuckyEvents.ToastCueDiameter", 16, null, null);
        LUCKY_EVENTS_TOAST_CUE_FREQUENCY = new ABVariableFloat("LuckyEvents.ToastCueFrequency", 1f, null, null);
        LUCKY_EVENTS_TOAST_CUE_TIME = new ABVariableFloat("LuckyEvents.ToastCueVisibleTime", 0.15f, null, null);
        // The interaction delay high defaults to 1000000000 and low to 0. The toaster time cap
        // below is 120.
        LUCKY_EVENTS_TOAST_INTERACTION_DELAY_HIGH = new ABVariableFloat("LuckyEvents.ToasterInteractionDelayHigh", 1000000000, null, null);
        LUCKY_EVENTS_TOAST_INTERACTION_DELAY_LOW = new ABVariableFloat("LuckyEvents.ToasterInteractionDelayLow", 0, null, null);
        LUCKY_EVENTS_TOAST_TIME_MAX = new ABVariableFloat("LuckyEvents.MaxToasterTime", 120, null, null);
        LUCKY_EVENTS_VIDEO_WATCHED_WEIGHT_INCREASE = new ABVariableInt("LuckyEvents.VideoWatchedWeightIncrease", 5, null, null);
        LUCKY_EVENTS_VIDEO_WEIGHT_MAX = new ABVariableInt("LuckyEvents.VideoWeightMax", 200, null, null);

        // Menu ints: IAP delay 604800, offer wall inactive 172800 (2 × 86400), sale cooldown
        // 259200 (3 × 86400). The low-gems amount is 10.
        MENU_IAP_DELAY_TIME = new ABVariableInt("MenuContentNotifications.IAPDelayTime", 604800, null, null);
        MENU_LOW_CURRENCY_PREMIUM_AMOUNT = new ABVariableInt("MenuContentNotifications.LowGemsAmount", 10, null, null);
        MENU_OFFER_WALL_INACTIVE_TIME = new ABVariableInt("MenuContentNotifications.OfferWallInactiveTime", 172800, null, null);
        MENU_SALE_ENABLED = new ABVariableBool("MenuContentNotifications.SaleEnabled", false);
        MENU_SALE_COOLDOWN = new ABVariableInt("MenuContentNotifications.SaleCooldown", 259200);

        // The Midas tap popup cooldown is 14400 and the unlock level 5. The trigger and toast ints
        // after these use the two-argument form.
        MIDAS_TAP_POPUP_COOLDOWN = new ABVariableInt("MidasTap.PopupCooldown", 14400, null, null);
        MIDAS_TAP_REQUIRED_LEVEL = new ABVariableInt("MidasTap.UnlockLevel", 5, null, null);
        MIDAS_TAP_TOAST_TRIGGER = new ABVariableInt("MidasTap.ToastTrigger", 100);
        MIDAS_TAP_TOAST_TIME_ON = new ABVariableInt("MidasTap.ToastOnTime", 120);
        MIDAS_TAP_TOAST_TIME_OFF = new ABVariableInt("MidasTap.ToastOffTime", 300);
        // There are nine pairs. The first number climbs 2 to 10 by one, while the second grows
        // from 50 to 142 with gaps of 6, 8, 8, 10, 12, 14, 16, 18.
        MIDAS_TAP_TIERS = new ABVariableString("MidasTap.Tiers", "2 50|3 56|4 64|5 72|6 82|7 94|8 108|9 124|10 142");

        // The cost exponent defaults to 1.15 and the interval to 300.
        NOT_ENOUGH_CURRENCY_COST_EXPONENT = new ABVariableFloat("NotEnoughCurrency.CostExponent", 1.15f, null, null);
        NOT_ENOUGH_CURRENCY_COST_TIME_INTERVAL = new ABVariableFloat("NotEnoughCurrency.CostTimeInterval", 300f, null, null);
        NOT_ENOUGH_CURRENCY_PREMIUM_AVAILABLE = new ABVariableBool("NotEnoughCurrency.ShowNotEnoughGems", true);
        // The body and title defaults are localization key names, not display text.
        NOT_ENOUGH_CURRENCY_PREMIUM_BODY_LOCALIZATION_KEY = new ABVariableString("NotEnoughCurrency.BuyGemsBodyLocalizationKey", "DESCRIPTION_NOT_ENOUGH_CURRENCY_PREMIUM");
        NOT_ENOUGH_CURRENCY_PREMIUM_TITLE_LOCALIZATION_KEY = new ABVariableString("NotEnoughCurrency.BuyGemsTitleLocalizationKey", "TITLE_NOT_ENOUGH_CURRENCY_PREMIUM");
        NOT_ENOUGH_CURRENCY_PREMIUM_CONFIRM_THRESHOLD = new ABVariableInt("NotEnoughCurrency.GemPurchaseButtonConfirmThreshold", 10, null, null);
        NOT_ENOUGH_CURRENCY_PREMIUM_LAYOUT_IMAGE = new ABVariableBool("NotEnoughCurrency.BuyGemsLayoutImage", true);
        // The preselect offer defaults to off, with a gems limit of 1000 and unlock level 5.
        NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_AMOUNT_LIMIT = new ABVariableInt("NotEnoughCurrency.PreselectOffer.GemsLimit", 1000, null, null);
        NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_AVAILABLE = new ABVariableBool("NotEnoughCurrency.PreselectOffer.IsAvailable", false);
        NOT_ENOUGH_CURRENCY_PREMIUM_PRODUCT_REQUIRED_LEVEL = new ABVariableInt("NotEnoughCurrency.PreselectOffer.UnlockLevel", 5, null, null);
        // The not-enough-gems video defaults to off and grants 3. Its wait key ends in Seconds, so
        // 86400 is one day; it unlocks at level 5 with a shortfall of 10.
        NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_AVAILABLE = new ABVariableBool("NotEnoughCurrency.Video.IsAvailable", false);
        NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_AMOUNT = new ABVariableInt("NotEnoughCurrency.Video.GemAmount", 3, null, null);
        NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_COOLDOWN = new ABVariableFloat("NotEnoughCurrency.Video.IncentVideoWaitSeconds", 86400f, null, null);
        NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_REQUIRED_LEVEL = new ABVariableInt("NotEnoughCurrency.Video.UnlockLevel", 5, null, null);
        NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_SHORTFALL = new ABVariableInt("NotEnoughCurrency.Video.ShortfallAmount", 10, null, null);
        // The map button defaults to on with a duration of 5.
        NOT_ENOUGH_CURRENCY_PREMIUM_WIDGET_MAP_BUTTON_AVAILABLE = new ABVariableBool("NotEnoughCurrency.GemPurchaseButtonActive", true);
        NOT_ENOUGH_CURRENCY_PREMIUM_WIDGET_MAP_BUTTON_DURATION = new ABVariableFloat("NotEnoughCurrency.GemPurchaseButtonDuration", 5f, null, null);
        NOT_ENOUGH_CURRENCY_SOFT_LAYOUT_IMAGE = new ABVariableBool("NotEnoughCurrency.BuyCashLayoutImage", true);

        // Both push gem rewards default to 10.
        NOTIFICATIONS_CHURN_RETURN_CURRENCY_PREMIUM_REWARD = new ABVariableInt("Notifications.Push.ChurnReturnReward", 10, null, null);
        NOTIFICATIONS_COUPON_EXPIRING_A = new ABVariableBool("Notifications.CouponExpiringA", true);
        NOTIFICATIONS_COUPON_EXPIRING_B = new ABVariableBool("Notifications.CouponExpiringB", true);
        // Re-engagement defaults to off, with 7 days and a gem count of 5.
        NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE = new ABVariableBool("Notifications.FreeGemReengage", false);
        NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE_DAYS = new ABVariableInt("Notifications.FreeGemReengageDays", 7, null, null);
        NOTIFICATIONS_CURRENCY_PREMIUM_REENGAGE_GEM_COUNT = new ABVariableInt("Notifications.FreeGemReengageGemCount", 5, null, null);
        NOTIFICATIONS_CURRENCY_PREMIUM_SALE_EXPIRING = new ABVariableBool("Notifications.GemSaleExpiring", false);
        NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_EXPIRED = new ABVariableBool("Notifications.SubscriptionGemsExpired", true);
        NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_EXPIRING = new ABVariableBool("Notifications.SubscriptionGemsExpiring", true);
        NOTIFICATIONS_CURRENCY_PREMIUM_SUBSCRIPTION_READY = new ABVariableBool("Notifications.SubscriptionGemsReady", true);
        NOTIFICATIONS_ENABLED_CURRENCY_PREMIUM_REWARD = new ABVariableInt("Notifications.Push.EnabledGemRewardAmount", 10, null, null);
        // Several fields read keys under other names: FRANCHISE_AVAILABLE reads NextBizAvailable,
        // LEFT_WITHOUT_ACHIEVEMENT reads AchievementsAvailable, and LEFT_WITHOUT_OFFERWALL_REWARDS
        // reads OfferRewards.
        NOTIFICATIONS_FRANCHISE_AVAILABLE = new ABVariableBool("Notifications.NextBizAvailable", false);
        NOTIFICATIONS_HOUSE_AVAILABLE = new ABVariableBool("Notifications.HouseAvailable", false);
        NOTIFICATIONS_INEFFICIENT_ADVISORS = new ABVariableBool("Notifications.InefficientAdvisors", false);
        NOTIFICATIONS_LEFT_WITHOUT_ACHIEVEMENT = new ABVariableBool("Notifications.AchievementsAvailable", true);
        NOTIFICATIONS_LEFT_WITHOUT_ADVISOR_PURCHASE = new ABVariableBool("Notifications.LeftWithoutAdvisorPurchase", false);
        NOTIFICATIONS_LEFT_WITHOUT_FRANCHISE = new ABVariableBool("Notifications.LeftWithoutBiz", true);
        NOTIFICATIONS_LEFT_WITHOUT_HOUSE = new ABVariableBool("Notifications.LeftWithoutHouse", true);
        NOTIFICATIONS_LEFT_WITHOUT_LUCKY_EVENT = new ABVariableBool("Notifications.LeftWithoutLuckyEvent", false);
        NOTIFICATIONS_LEFT_WITHOUT_MILESTONE = new ABVariableBool("Notifications.LeftWithoutMilestone", true);
        NOTIFICATIONS_LEFT_WITHOUT_OFFERWALL_REWARDS = new ABVariableBool("Notifications.OfferRewards", false);
        NOTIFICATIONS_LEFT_WITHOUT_PERKS = new ABVariableBool("Notifications.LeftWithoutPerks", false);
        NOTIFICATIONS_LEFT_WITHOUT_PRESTIGE = new ABVariableBool("Notifications.LeftWithoutPrestige", true);
        NOTIFICATIONS_LEFT_WITHOUT_PROFIT_BOOST = new ABVariableBool("Notifications.LeftWithoutProfitBoost", false);
        // Pacing defaults: 10 per day, a minimum gap of 4 hours between notifications, and a
        // minimum delay of 35.
        NOTIFICATIONS_MAX_PER_DAY = new ABVariableInt("Notifications.MaxPerDay", 10, null, null);
        NOTIFICATIONS_MILESTONE_AVAILABLE = new ABVariableBool("Notifications.NextMilestoneAvailable", false);
        NOTIFICATIONS_MIN_DELAY = new ABVariableFloat("Notifications.MinDelay", 35f, null, null);
        NOTIFICATIONS_MIN_HOURS_BETWEEN = new ABVariableInt("Notifications.MinHoursBetween", 4, null, null);
        NOTIFICATIONS_NEXT_ADVISOR_AVAILABLE = new ABVariableBool("Notifications.NextAdvisorAvailable", true);
        NOTIFICATIONS_OFFLINE_LUCKY_EVENT = new ABVariableBool("Notifications.OfflineLuckyEvent", false);
        NOTIFICATIONS_PRESTIGE_AVAILABLE = new ABVariableBool("Notifications.PrestigeAvailable", false);
        // The profit boost warn time is 900. Both VIP warn times below are 1800.
        NOTIFICATIONS_PROFIT_BOOST_EXPIRE_WARN_TIME = new ABVariableFloat("Notifications.ProfitBoostExpireWarnTime", 900f, null, null);
        // The spending habits window defaults to 50.
        NOTIFICATIONS_SPENDING_HABITS_WINDOW = new ABVariableInt("Notifications.Push.SpendingHabitsWindow", 50, null, null);
        NOTIFICATIONS_VIP_EXPIRING = new ABVariableBool("Notifications.VIPExpiring", true);
        NOTIFICATIONS_VIP_EXPIRING_WARN_TIME = new ABVariableFloat("Notifications.VIPExpiringWarnTime", 1800f, null, null);
        NOTIFICATIONS_VIP_EXPIRED = new ABVariableBool("Notifications.VIPExpired", true);
        NOTIFICATIONS_VIP_EXPIRED_WARN_TIME = new ABVariableFloat("Notifications.VIPExpiredWarnTime", 1800f, null, null);

        NUMBER_FORMAT_TYPE = new ABVariableString("NumberFormatting.Type", "Default");

        // This key spells Interstital as written. It uses the two-argument form with a default of
        // 5.
        OFFER_WALL_INTTERSTITIAL_REQUIRED_LEVEL = new ABVariableInt("OfferWall.GemsVaultInterstitalUnlockLevel", 5);
        // The offer wall method code defaults to 1. All three placement flags after it default to
        // false.
        OFFER_WALL_METHOD = new ABVariableInt("OfferWall.Method", 1, null, null);
        OFFER_WALL_SHOW_IN_MENU = new ABVariableBool("OfferWall.ShowInMenu", false);
        OFFER_WALL_SHOW_IN_NOT_ENOUGH_CURRENCY = new ABVariableBool("OfferWall.ShowInNotEnoughCurrency", false);
        OFFER_WALL_SHOW_IN_SHOP  = new ABVariableBool("OfferWall.ShowInShop", false);
        OFFER_WALL_SUPPORT_URL = new ABVariableString("OfferWall.SupportURL", "http://tapjoy.force.com/articles/Support_Website_FAQ_Article/How-do-I-Submit-a-Tapjoy-Support-Request");
        OFFER_WALL_TOAST_LOW_GEMS_TRIGGER = new ABVariableInt("OfferWall.LowGemsToastTrigger", 25, null, null);
        // The regular toast cooldown is 600 and the post-IAP cooldown 604800.
        OFFER_WALL_TOAST_COOLDOWN = new ABVariableFloat("OfferWall.ToastCooldown", 600f, null, null);
        OFFER_WALL_TOAST_COOLDOWN_IAP = new ABVariableFloat("OfferWall.ToastCooldownIAP", 604800f, null, null);
        OFFER_WALL_TOAST_MIN_LEVEL = new ABVariableInt("OfferWall.ToastMinLevel", 5, null, null);
        OFFER_WALL_TOAST_TIME_ON = new ABVariableFloat("OfferWall.ToastOnTime", 60f, null, null);
        OFFER_WALL_TUTORIAL = new ABVariableBool("OfferWall.Tutorial", false);

        PRESTIGE_PRESERVE_PERKS = new ABVariableBool("Prestige.PurchasedUpgradesSaved", true);
        // The prestige starting bonus defaults to 2500. Perk preservation is on and the reminder
        // toast is off.
        PRESTIGE_BONUS_CURRENCY_SOFT = new ABVariableFloat("Prestige.StartingCurrencyBonus", 2500.0f, null, null);
        PRESTIGE_TOAST_AVAILABLE = new ABVariableBool("Prestige.ReminderToastEnabled", false);
        PRESTIGE_TOAST_TIME_ON = new ABVariableFloat("Prestige.ToastTimeOn", 15, null, null);
        PRESTIGE_TOAST_TIME_OFF = new ABVariableFloat("Prestige.ToastTimeOff", 180, null, null);
        // The suggested amount defaults to 1.
        PRESTIGE_SUGGESTED_AMOUNT = new ABVariableFloat("Prestige.SuggestedAmount", 1, null, null);
        // The key order is LineageA, B, C, with defaults 15, 65 and 45. The values are therefore
        // not ascending by index.
        RESTIGE_MINIMUM_AMOUNT = new ABVariableFloat[]
        {
            new ABVariableFloat("Prestige.MinimumAmountLineageA", 15f, null, null),
            new ABVariableFloat("Prestige.MinimumAmountLineageB", 65f, null, null),
            new ABVariableFloat("Prestige.MinimumAmountLineageC", 45f, null, null)
        };
        // Each prestige array has three slots in the order base, Astrobot, C_. With 0.02 in every
        // slot, the field's formula gives round(0.02 × 1000) = 20 for 1000 bizbots earned.
        PRESTIGE_CURRENCY_SOFT_COEFFICIENT = new[]
        {
            new ABVariableFloat("Prestige.StartingCurrencyReceivedModifier", 0.02f, null, null),
            new ABVariableFloat("Prestige.AstrobotStartingCurrencyReceivedModifier", 0.02f, null, null),
            new ABVariableFloat("Prestige.C_StartingCurrencyReceivedModifier", 0.02f, null, null),
        };
        // The multiplier is 15 in the base slot and 25 in the Astrobot and C_ slots.
        PRESTIGE_EARNED_COEFFICIENT = new[]
        {
            new ABVariableFloat("Prestige.PCMultiplier", 15, null, null),
            new ABVariableFloat("Prestige.AstrobotPCMultiplier", 25, null, null),
            new ABVariableFloat("Prestige.C_PCMultiplier", 25, null, null),
        };
        // The exponent defaults to 12 in all three slots.
        PRESTIGE_EARNED_EXPONENT = new[]
        {
            new ABVariableFloat("Prestige.PCExponent", 12, null, null),
            new ABVariableFloat("Prestige.AstrobotPCExponent", 12, null, null),
            new ABVariableFloat("Prestige.C_PCExponent", 12, null, null),
        };
        // The reduction coefficient defaults to 1.0 in all three slots.
        PRESTIGE_EARNED_REDUCTION_COEFFICIENT = new[]
        {
            new ABVariableFloat("Prestige.BizbotsEarnedReductionCoefficient",1.0f, null, null),
            new ABVariableFloat("Prestige.AstrobotsEarnedReductionCoefficient", 1.0f, null, null),
            new ABVariableFloat("Prestige.C_EarnedReductionCoefficient", 1.0f, null, null),
        };
        // The root defaults to 4 in all three slots.
        PRESTIGE_EARNED_ROOT = new[]
        {
            new ABVariableFloat("Prestige.PCRoot", 4, null, null),
            new ABVariableFloat("Prestige.AstrobotPCRoot", 4, null, null),
            new ABVariableFloat("Prestige.C_PCRoot", 4, null, null),
        };
        // The profit bonus defaults to 0.02 in the base slot, double the 0.01 in the Astrobot and
        // C_ slots.
        PRESTIGE_INCOME_COEFFICIENT = new[]
        {
            new ABVariableFloat("Prestige.BizbotProfitBonus", 0.02f, null, null),
            new ABVariableFloat("Prestige.AstrobotProfitBonus", 0.01f, null, null),
            new ABVariableFloat("Prestige.C_ProfitBonus", 0.01f, null, null),
        };
        // The duration defaults to 14400 and the warning to 300. The ten tier pairs keep 2 as
        // their first number while the second falls by one from 20 to 11.
        PROFIT_BOOST_DURATION = new ABVariableInt("GemBoosting.GemBoostDuration", 14400, null, null);
        PROFIT_BOOST_WARNING_TIME = new ABVariableInt("GemBoosting.GemBoostWarningTime", 300, null, null);
        PROFIT_BOOST_TIERS = new ABVariableString("GemBoosting.BoostTiers", "2 20|2 19|2 18|2 17|2 16|2 15|2 14|2 13|2 12|2 11");
        // Trigger is 1800 seconds per the field's comment, which is 30 minutes. Both cooldowns
        // default to 14400.
        PROFIT_BOOST_INTERSTITIAL_COOLDOWN = new ABVariableFloat("GemBoosting.Interstitial.Cooldown", 14400, null, null);
        PROFIT_BOOST_INTERSTITIAL_TRIGGER = new ABVariableFloat("GemBoosting.Interstitial.TriggerSeconds", 1800f, null, null);
        PROFIT_BOOST_INTERSTITIAL_PRODUCT_COOLDOWN = new ABVariableFloat("GemBoosting.ProductInterstitial.Cooldown", 14400, null, null);
        // Earth and Space each list six pack names joined by a bare '|' with no spaces, ending in
        // C and H respectively. The C_ slot is empty.
        PROFIT_BOOST_INTERSTITIAL_PRODUCT_PACKS = new[]
        {
            new ABVariableString("GemBoosting.ProductInterstitial.PacksEarth", "CurrencyPremiumPackTierOneC|CurrencyPremiumPackTierTwoC|CurrencyPremiumPackTierThreeC|CurrencyPremiumPackTierFourC|CurrencyPremiumPackTierFiveC|CurrencyPremiumPackTierSixC"),
            new ABVariableString("GemBoosting.ProductInterstitial.PacksSpace", "CurrencyPremiumPackTierOneH|CurrencyPremiumPackTierTwoH|CurrencyPremiumPackTierThreeH|CurrencyPremiumPackTierFourH|CurrencyPremiumPackTierFiveH|CurrencyPremiumPackTierSixH"),
            new ABVariableString("GemBoosting.ProductInterstitial.Packs_C", string.Empty)
        };

        // The finish-now cost is 5 and the refresh cost 15. Both spawn weights default to 0.
        QUEST_COMPLETE_NOW_COST = new ABVariableInt("Quests.FinishNowCost", 5, null, null);
        QUEST_REFRESH_COST = new ABVariableInt("Quests.RefreshCost", 15, null, null);
        QUEST_WEIGHT_INVITE_FRIENDS = new ABVariableInt("Quests.FriendInviteQuestSpawnWeight", 0, null, null);
        QUEST_WEIGHT_SPEND_CURRENCY_PREMIUM = new ABVariableInt("Quests.GemSpendQuestSpawnWeight", 0, null, null);
        // The bronze, silver and gold odds of 45, 40 and 15 sum to 100.
        QUEST_REFRESH_ODDS = new[]
        {
            new ABVariableInt("Quests.RefreshOdds.BronzeTier", 45, null, null),
            new ABVariableInt("Quests.RefreshOdds.SilverTier", 40, null, null),
            new ABVariableInt("Quests.RefreshOdds.GoldTier", 15, null, null)
        };

        // Rate-us defaults: 12 sessions required and at most 10 views.
        RATE_US_SESSION_REQUIREMENT = new ABVariableInt("RateUs.SessionRequirement", 12, null, null);
        RATE_US_MAX_VIEWS = new ABVariableInt("RateUs.MaxRateUsViews", 10, null, null);
        RATE_US_RATE_LOCALIZATION_KEY = new ABVariableString("RateUs.RateLocalizationKey", "LABEL_RATE_US");
        RATE_US_FEEDBACK_LOCALIZATION_KEY = new ABVariableString("RateUs.FeedbackLocalizationKey", "LABEL_SEND_FEEDBACK");
        // The rate-us popup cooldown is an int, 14400, while the remove-ads cooldown below is a
        // float of the same value.
        RATE_US_POPUP_COOLDOWN = new ABVariableInt("RateUs.PopupCooldown", 14400, null, null);

        REMOVE_ADS_INTERSTITIAL_COOLDOWN = new ABVariableFloat("RemoveAds.InterstitialCooldown", 14400f, null, null);
        REMOVE_ADS_REQUIRED_LEVEL = new ABVariableInt("RemoveAds.UnlockLevel", 12);
        // The Earth slot names a tier-zero, price-zero pack. Space and C_ share the same TierOneD
        // pack name.
        REMOVE_ADS_PACK = new[]
        {
            new ABVariableString("RemoveAds.PackEarth", "CurrencyPremiumPackTierZeroPriceZeroD"),
            new ABVariableString("RemoveAds.PackSpace", "CurrencyPremiumPackTierOneD"),
            new ABVariableString("RemoveAds.Pack_C", "CurrencyPremiumPackTierOneD")
        };

        // The dictionary is created empty. Only the reference is readonly, so any entries have to
        // be added to it after construction.
        RETENTION_DECISION_TREE = new Dictionary<int, ABVariableString>();

        // The confirm threshold defaults to 30. The HUD button is shown by default and unlocks at
        // level 5.
        SHOP_CONFIRM_THRESHOLD = new ABVariableInt("Shop.ConfirmThreshold", 30, null, null);
        SHOP_DISPLAY_HUD_BUTTON = new ABVariableBool("Shop.DisplayShopHUDButton", true);
        SHOP_HUD_BUTTON_REQUIRED_LEVEL = new ABVariableInt("Shop.BottomHudUnlockLevel", 5, null, null);
        // Every hyperlink except the HUD soft one and the toast one defaults to
        // CurrencyPremiumVariant. SHOP_HYPERLINK_TOAST_PACK_STATUS reads the ToastOffer key.
        SHOP_HYPERLINK_HUD_CURRENCY_SOFT = new ABVariableString("Shop.Hyperlink.HUDCurrencySoft", "CurrencySoftOne");
        SHOP_HYPERLINK_HUD_CURRENCY_PREMIUM = new ABVariableString("Shop.Hyperlink.HUDCurrencyPremium", "CurrencyPremiumVariant");
        SHOP_HYPERLINK_NOT_ENOUGH_CURRENCY = new ABVariableString("Shop.Hyperlink.NotEnoughCurrency", "CurrencyPremiumVariant");
        SHOP_HYPERLINK_REWARD_CRATE = new ABVariableString("Shop.Hyperlink.RewardCrate", "CurrencyPremiumVariant");
        SHOP_HYPERLINK_SALE_CURRENCY_PREMIUM = new ABVariableString("Shop.Hyperlink.SaleCurrencyPremium", "CurrencyPremiumVariant");
        SHOP_HYPERLINK_TOAST_PACK_STATUS = new ABVariableString("Shop.Hyperlink.ToastOffer", "CurrencyPremiumPackTierOne");
        SHOP_HYPERLINK_VIDEO_INCENT = new ABVariableString("Shop.Hyperlink.VideoIncent", "CurrencyPremiumVariant");

        // The pack cycle cooldown is 14400, the disable cooldown 86400, the unlock level 5 and the
        // fallback limit 2.
        SHOP_IAP_PACK_CYCLE_COOLDOWN = new ABVariableFloat("Shop.Packs.CycleCooldown", 14400f, null, null);
        SHOP_IAP_PACK_DISABLE_COOLDOWN = new ABVariableFloat("Shop.Packs.DisableCooldown", 86400f, null, null);
        SHOP_IAP_PACK_REQUIRED_LEVEL = new ABVariableInt("Shop.Packs.UnlockLevel", 5, null, null);
        SHOP_IAP_PACK_TIER_FALLBACK_LIMIT = new ABVariableInt("Shop.Packs.DesiredPriceFallBackLimit", 2, null, null);
        // Tier zero lists five price-zero variants, A to E. Tiers one to six each list four
        // variants, A to D.
        SHOP_IAP_PACK_TIER_ZERO_LINEAGE_A = new ABVariableString("Shop.Packs.TierZero", "PackTierZeroPriceZeroA|PackTierZeroPriceZeroB|PackTierZeroPriceZeroC|PackTierZeroPriceZeroD|PackTierZeroPriceZeroE");

        SHOP_IAP_PACK_TIER_ONE_LINEAGE_A = new ABVariableString("Shop.Packs.TierOne", "PackTierOneA|PackTierOneB|PackTierOneC|PackTierOneD");
        SHOP_IAP_PACK_TIER_TWO_LINEAGE_A = new ABVariableString("Shop.Packs.TierTwo", "PackTierTwoA|PackTierTwoB|PackTierTwoC|PackTierTwoD");
        SHOP_IAP_PACK_TIER_THREE_LINEAGE_A = new ABVariableString("Shop.Packs.TierThree", "PackTierThreeA|PackTierThreeB|PackTierThreeC|PackTierThreeD");
        SHOP_IAP_PACK_TIER_FOUR_LINEAGE_A = new ABVariableString("Shop.Packs.TierFour", "PackTierFourA|PackTierFourB|PackTierFourC|PackTierFourD");
        SHOP_IAP_PACK_TIER_FIVE_LINEAGE_A = new ABVariableString("Shop.Packs.TierFive", "PackTierFiveA|PackTierFiveB|PackTierFiveC|PackTierFiveD");
        SHOP_IAP_PACK_TIER_SIX_LINEAGE_A = new ABVariableString("Shop.Packs.TierSix", "PackTierSixA|PackTierSixB|PackTierSixC|PackTierSixD");
        // Both lists default to the six words One to Six, which are also the first six keys of the
        // two word-keyed currency dictionaries.
        SHOP_IAP_VANILLA_A = new ABVariableString("Shop.VanillaA", "One|Two|Three|Four|Five|Six");
        SHOP_IAP_VANILLA_B = new ABVariableString("Shop.VanillaB", "One|Two|Three|Four|Five|Six");

        // Seconds from Payer/NonPayer +-3
        SHOP_LATENCY_SECONDS_NON_PAYER = new ABVariableFloat("Shop.Latency.SecondsNonPayer", 86400.0f, null, null);
        // Taking the comment's seconds, the payer default is 604800 (seven days) and the non-payer
        // default 86400 (one day).
        SHOP_LATENCY_SECONDS_PAYER = new ABVariableFloat("Shop.Latency.SecondsPayer", 604800.0f, null, null);

        // Practically decide what the Shop's various Latencies take to Open
        // also mitigates out of Midas's reach, of veterans who may never adopt towards
        // a Payer.
        SHOP_LATENCY_DELTA = new ABVariableFloat("Shop.Latency.Delta", 0.1f, null, null);

        // Broadly specifies how long is OK to take to Open a Latency'd puchase
        SHOP_LATENCY_START = new ABVariableFloat("Shop.Latency.Start", 0.3f, null, null);
        // The banner placement defaults to an empty string.
        SHOP_MOST_POPULAR_BANNER_PLACEMENT = new ABVariableString("Shop.MostPopularVariants", string.Empty);

        // The prestige claim cost defaults to 30.
        SHOP_PRESTIGE_COST = new ABVariableInt("Shop.ClaimPrestigeCurrencyGemCost", 30, null, null);
        // Toast offer defaults: on, level 5, on 120, off 300. Pack status defaults: on, level 5,
        // delay 120, on 30.
        SHOP_TOAST_OFFER_AVAILABLE = new ABVariableBool("Shop.ToastOffer.IsAvailable", true);
        SHOP_TOAST_OFFER_REQUIRED_LEVEL = new ABVariableInt("Shop.ToastOffer.UnlockLevel", 5, null, null);
        SHOP_TOAST_OFFER_TIME_ON = new ABVariableInt("Shop.ToastOffer.ToastOnTime", 120, null, null);
        SHOP_TOAST_OFFER_TIME_OFF = new ABVariableInt("Shop.ToastOffer.ToastOffTime", 300, null, null);
        SHOP_TOAST_PACK_STATUS_AVAILABLE = new ABVariableBool("Shop.ToastPackStatus.IsAvailable", true);
        SHOP_TOAST_PACK_STATUS_REQUIRED_LEVEL = new ABVariableInt("Shop.ToastPackStatus.UnlockLevel", 5, null, null);
        SHOP_TOAST_PACK_STATUS_DELAY_TIME = new ABVariableInt("Shop.ToastPackStatus.ToastDelayTime", 120, null, null);
        SHOP_TOAST_PACK_STATUS_TIME_ON = new ABVariableInt("Shop.ToastPackStatus.ToastOnTime", 30, null, null);

        // Index 0 is the day jump (30) and index 1 the week jump (150), in the day, week order of
        // the declaration comment.
        SHOP_CURRENCY_SOFT_PRICE = new[]
        {
            new ABVariableInt("Shop.DayJumpGemCost", 30, null, null),
            new ABVariableInt("Shop.WeekJumpGemCost", 150, null, null),
        };

        // Index 0 is tier zero and index 6 tier six. Tiers zero and one both start at One, then
        // Five, Ten, Twenty, Fifty, Hundred.
        SHOP_IAP_PACK_PRICE_TIER_START = new[]
        {
            new ABVariableString("Shop.Packs.StartingPricePoint.TierZero", "One"),
            new ABVariableString("Shop.Packs.StartingPricePoint.TierOne", "One"),
            new ABVariableString("Shop.Packs.StartingPricePoint.TierTwo", "Five"),
            new ABVariableString("Shop.Packs.StartingPricePoint.TierThree", "Ten"),
            new ABVariableString("Shop.Packs.StartingPricePoint.TierFour", "Twenty"),
            new ABVariableString("Shop.Packs.StartingPricePoint.TierFive", "Fifty"),
            new ABVariableString("Shop.Packs.StartingPricePoint.TierSix", "Hundred")
        };

        // The keys are numbered GemCost1 to GemCost8 while indices run 0 to 7. So GemCost1 (300)
        // is index 0 and GemCost8 (30000) is index 7.
        SHOP_GLOBAL_PROFIT_PRICE = new[]
        {
            new ABVariableInt("Shop.GlobalProfit.GemCost1", 300, null, null),
            new ABVariableInt("Shop.GlobalProfit.GemCost2", 1000, null, null),
            new ABVariableInt("Shop.GlobalProfit.GemCost3", 2000, null, null),
            new ABVariableInt("Shop.GlobalProfit.GemCost4", 3500, null, null),
            new ABVariableInt("Shop.GlobalProfit.GemCost5", 6000, null, null),
            new ABVariableInt("Shop.GlobalProfit.GemCost6", 10000, null, null),
            new ABVariableInt("Shop.GlobalProfit.GemCost7", 20000, null, null),
            new ABVariableInt("Shop.GlobalProfit.GemCost8", 30000, null, null)
        };

        // Amounts pair by index with the prices below: 50 keys for 20, 150 for 50, 475 for 150.
        // That is 2.5, 3 and about 3.17 keys per unit of price.
        SHOP_CRATE_KEY_AMOUNT = new[]
        {
            new ABVariableInt("Shop.CrateKey.AmountOne", 50, null, null),
            new ABVariableInt("Shop.CrateKey.AmountTwo", 150, null, null),
            new ABVariableInt("Shop.CrateKey.AmountThree", 475, null, null)
        };

        SHOP_CRATE_KEY_PRICE = new[]
        {
            new ABVariableInt("Shop.CrateKey.PriceOne", 20, null, null),
            new ABVariableInt("Shop.CrateKey.PriceTwo", 50, null, null),
            new ABVariableInt("Shop.CrateKey.PriceThree", 150, null, null)
        };

        // This uses the same eight word keys as the gift dictionary. Here Seven defaults to 0,
        // while its gift amount is 30.
        SHOP_EXTRA_CURRENCY_PREMIUM = new Dictionary<string, ABVariableInt>()
        {
            { "One", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantOne", 20, null, null) },
            { "Two", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantTwo", 240, null, null) },
            { "Three", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantThree", 620, null, null) },
            { "Four", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantFour", 1290, null, null) },
            { "Five", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantFive", 3640, null, null) },
            { "Six", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantSix", 9250, null, null) },
            { "Seven", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantSeven", 0, null, null) },
            { "Eight", new ABVariableInt("Shop.Extra.CurrencyPremiumVariantEight", 40, null, null) }
        };

        // The crate key popup delay is 604800, the product is off, and the request amount is 5.
        SOCIAL_CRATE_KEY_POPUP_COOLDOWN = new ABVariableFloat("Social.CrateKey.PopupDelay", 604800f, null, null);
        SOCIAL_CRATE_KEY_PRODUCT_AVAILABLE = new ABVariableBool("Social.CrateKey.ProductAvailable", false);
        SOCIAL_CRATE_KEY_REQUEST_AMOUNT = new ABVariableInt("Social.CrateKey.RequestAmount", 5, null, null);
        SOCIAL_FACEBOOK_INTERSTITIAL_COOLDOWN = new ABVariableFloat("Social.InterstitialCooldown", 14400f, null, null);
        // The nine friend counts (1, 2, 4 up to 10, skipping 3) pair by position with the nine
        // rewards below: four soft one-to-five, three premium one-to-five, two premium
        // three-to-five.
        SOCIAL_FRIEND_REQUIREMENTS = new ABVariableString("Social.FriendRequirements", "1|2|4|5|6|7|8|9|10");
        SOCIAL_FRIEND_REWARDS = new ABVariableString("Social.FriendRewards", "GachaSoftOneFive|GachaSoftOneFive|GachaSoftOneFive|GachaSoftOneFive|GachaPremiumOneFive|GachaPremiumOneFive|GachaPremiumOneFive|GachaPremiumThreeFive|GachaPremiumThreeFive");
        // The invite limit is 5, the unlock level 4 and the request limit 10 per day.
        SOCIAL_INVITE_LIMIT_PER_DAY = new ABVariableInt("Social.InviteLimitPerDay", 5, null, null);
        SOCIAL_REQUIRED_LEVEL = new ABVariableInt("Social.RequiredLevel", 4, null, null);
        SOCIAL_REQUEST_LIMIT_PER_DAY = new ABVariableInt("Social.RequestLimitPerDay", 10, null, null);
        // Coefficients fall from bronze 2.23 to silver 1.511 to gold 1.506, while the key
        // requirements rise 9, 99, 199.
        SOCIAL_REWARD_CRATE_COEFFICIENT_BRONZE = new ABVariableFloat("Social.RewardCrate.BronzeCoefficient", 2.23f, null, null);
        SOCIAL_REWARD_CRATE_COEFFICIENT_SILVER = new ABVariableFloat("Social.RewardCrate.SilverCoefficient", 1.511f, null, null);
        SOCIAL_REWARD_CRATE_COEFFICIENT_GOLD = new ABVariableFloat("Social.RewardCrate.GoldCoefficient", 1.506f, null, null);
        SOCIAL_REWARD_CRATE_PRICE_BRONZE = new ABVariableInt("Social.RewardCrate.BronzeKeyRequirement", 9, null, null);
        SOCIAL_REWARD_CRATE_PRICE_SILVER = new ABVariableInt("Social.RewardCrate.SilverKeyRequirement", 99, null, null);
        SOCIAL_REWARD_CRATE_PRICE_GOLD = new ABVariableInt("Social.RewardCrate.GoldKeyRequirement", 199, null, null);
        // Score preselection is 4. The inbox toast is on 15 and off 120.
        SOCIAL_SCORE_PRESELECTION = new ABVariableFloat("Social.ScorePreselection", 4f, null, null);
        SOCIAL_TOAST_INBOX_TIME_ON = new ABVariableFloat("Social.ToastTimeOn", 15f, null, null);
        SOCIAL_TOAST_INBOX_TIME_OFF = new ABVariableFloat("Social.ToastTimeOff", 120f, null, null);

        // The three conversion times are one, two and three multiples of 604800 (604800, 1209600,
        // 1814400). The cycle cooldown equals the first.
        STARTER_PACK_CONVERSION_TIME_ONE = new ABVariableFloat("StarterPack.ConversionTimeOne", 604800f, null, null);
        STARTER_PACK_CONVERSION_TIME_TWO = new ABVariableFloat("StarterPack.ConversionTimeTwo", 1209600f, null, null);
        STARTER_PACK_CONVERSION_TIME_THREE = new ABVariableFloat("StarterPack.ConversionTimeThree", 1814400f, null, null);
        STARTER_PACK_CYCLE_COOLDOWN = new ABVariableFloat("StarterPack.CycleCooldown", 604800f, null, null);
        // The on-time, 180, is longer than the off-time, 120. This is the reverse of most toast
        // pairs here.
        STARTER_PACK_TOAST_TIME_ON = new ABVariableFloat("StarterPack.ToastTimeOn", 180f, null, null);
        STARTER_PACK_TOAST_TIME_OFF = new ABVariableFloat("StarterPack.ToastTimeOff", 120f, null, null);
        // At most 3 price reductions, level 4, popup cooldown 14400, and not shown in the shop.
        STARTER_PACK_MAX_PRICE_REDUCTIONS = new ABVariableInt("StarterPack.MaxPriceReductions", 3, null, null);
        STARTER_PACK_REQUIRED_LEVEL = new ABVariableInt("StarterPack.RequiredLevel", 4, null, null);
        STARTER_PACK_POPUP_COOLDOWN = new ABVariableFloat("StarterPack.StarterPackPopupCooldown", 14400f, null, null);
        STARTER_PACK_SHOW_IN_SHOP = new ABVariableBool("StarterPack.ShowInShop", false);
        // There are eight names: StarterPackOne and StarterPackThree, each priced A to D. The
        // StarterPackTwo prices appear instead in ADVISOR_PRODUCT_LUCKY_EVENT_PACKS.
        STARTER_PACK_VARIANTS = new ABVariableString("StarterPack.Variants",
            "StarterPackOnePriceA|StarterPackOnePriceB|StarterPackOnePriceC|StarterPackOnePriceD|StarterPackThreePriceA|StarterPackThreePriceB|StarterPackThreePriceC|StarterPackThreePriceD");

        // The key ends in Seconds, so the global cooldown is ten seconds. The twelve priorities
        // below take the distinct values 2 to 13, so no two tie by default.
        TOAST_GLOBAL_COOLDOWN = new ABVariableFloat("Toast.GlobalCooldownSeconds", 10f, null, null);
        TOAST_PRIORITY_ADVISOR_GACHA_SALE = new ABVariableInt("Toast.Priority.GachaSale", 11, null, null);
        TOAST_PRIORITY_CROSS_PROMO = new ABVariableInt("Toast.Priority.CrossPromo", 7, null, null);
        TOAST_PRIORITY_CURRENCY_PREMIUM_SUBSCRIPTION = new ABVariableInt("Toast.Priority.GemSubscription", 8, null, null);
        TOAST_PRIORITY_DAILY_GIFT = new ABVariableInt("Toast.Priority.DailyGift", 13, null, null);
        TOAST_PRIORITY_MIDAS_TAP = new ABVariableInt("Toast.Priority.MidasTap", 4, null, null);
        TOAST_PRIORITY_OFFER_WALL = new ABVariableInt("Toast.Priority.OfferWall", 5, null, null);
        TOAST_PRIORITY_PRODUCT_COUPON = new ABVariableInt("Toast.Priority.IAPCoupon", 10, null, null);
        TOAST_PRIORITY_SHOP_OFFER = new ABVariableInt("Toast.Priority.ShopOffer", 2, null, null);
        TOAST_PRIORITY_SHOP_PACK_STATUS = new ABVariableInt("Toast.Priority.ShopPackStatus", 3, null, null);
        TOAST_PRIORITY_STARTER_PACK = new ABVariableInt("Toast.Priority.StarterPack", 9, null, null);
        TOAST_PRIORITY_VIP_STATUS = new ABVariableInt("Toast.Priority.VIPStatus", 12, null, null);
        TOAST_PRIORITY_VIP_VIDEO = new ABVariableInt("Toast.Priority.VIPVideo", 6, null, null);

        // The tutorial cooldown defaults to 95. The reminder count defaults to 0 and the reminder
        // cooldown to 14400.
        TUTORIAL_COOLDOWN = new ABVariableInt("Tutorials.Cooldown", 95, null, null);
        TUTORIAL_PRESTIGE_REMINDER_SHOW_COUNT = new ABVariableInt("Tutorials.Prestige.ReminderAppearances ", 0, null, null);
        TUTORIAL_PRESTIGE_REMINDER_COOLDOWN =  new ABVariableFloat("Tutorials.Prestige.ReminderCooldownSeconds ", 14400f, null, null);
        // The perk requirement defaults to true and the great-job count to 2.
        TUTORIAL_PRESTIGE_REQUIRE_PERK = new ABVariableBool("Tutorials.Prestige.RequirePerkPurchase", true);
        TUTORIAL_GREAT_JOB_COUNT = new ABVariableInt("Tutorials.GreatJobBusiness ", 2, null, null);

        // Video caching is not required by default.
        VIDEO_CACHE_REQUIRED = new ABVariableBool("Video.CacheRequired", false);

        // All four video blocks default to disabled, unlock level 5, and an IncentVideoWaitSeconds
        // of 86400, which is one day.
        VIDEO_INCENT_CURRENCY_PREMIUM_AVAILABLE = new ABVariableBool("Video.GemInterstitial.EnableVideo", false);
        VIDEO_INCENT_CURRENCY_PREMIUM_REQUIRED_LEVEL = new ABVariableInt("Video.GemInterstitial.UnlockLevel", 5, null, null);
        // The gem amount of 3 matches NOT_ENOUGH_CURRENCY_PREMIUM_VIDEO_AMOUNT.
        VIDEO_INCENT_CURRENCY_PREMIUM_AMOUNT = new ABVariableInt("Video.GemInterstitial.GemAmount", 3, null, null);
        VIDEO_INCENT_CURRENCY_PREMIUM_COOLDOWN = new ABVariableFloat("Video.GemInterstitial.IncentVideoWaitSeconds", 86400f, null, null);

        VIDEO_OFFLINE_INCOME_AVAILABLE = new ABVariableBool("Video.WelcomeBack.EnableVideo", false);
        VIDEO_OFFLINE_INCOME_REQUIRED_LEVEL = new ABVariableInt("Video.WelcomeBack.UnlockLevel", 5, null, null);
        VIDEO_OFFLINE_INCOME_COOLDOWN = new ABVariableFloat("Video.WelcomeBack.IncentVideoWaitSeconds", 86400f, null, null);

        VIDEO_REWARD_CRATE_AVAILABLE = new ABVariableBool("Video.RerollRewards.EnableVideo", false);
        VIDEO_REWARD_CRATE_REQUIRED_LEVEL = new ABVariableInt("Video.RerollRewards.UnlockLevel", 5, null, null);
        VIDEO_REWARD_CRATE_COOLDOWN = new ABVariableFloat("Video.RerollRewards.IncentVideoWaitSeconds", 86400f, null, null);
        // There are three '|'-separated reward names for the first rerolls.
        VIDEO_REWARD_CRATE_FORCED_EXCHANGES = new ABVariableString("Video.RerollRewards.FirstRerollRewardsEarned", "GachaSoftOneFive|ProfitBoostRefill|PrestigeWithoutReset");

        VIDEO_VIP_AVAILABLE = new ABVariableBool("Video.VIP.EnableVideo", false);
        VIDEO_VIP_REQUIRED_LEVEL = new ABVariableInt("Video.VIP.UnlockLevel", 5, null, null);
        VIDEO_VIP_COOLDOWN = new ABVariableFloat("Video.VIP.IncentVideoWaitSeconds", 86400f, null, null);
        // The VIP video toast is on 30 and off 300.
        VIDEO_VIP_TOAST_TIME_ON = new ABVariableFloat("Video.VIP.ToastTimeOn", 30f, null, null);
        VIDEO_VIP_TOAST_TIME_OFF = new ABVariableFloat("Video.VIP.ToastTimeOff", 300f, null, null);

        // Requirements rise 1, 350, 4250, 12500, 25000, 50000. From level four onward, each is
        // double the one before.
        VIP_POINTS_REQUIRED_LEVEL_ONE = new ABVariableInt("VIP.PointsRequired.LevelOne", 1, null, null);
        VIP_POINTS_REQUIRED_LEVEL_TWO = new ABVariableInt("VIP.PointsRequired.LevelTwo", 350, null, null);
        VIP_POINTS_REQUIRED_LEVEL_THREE = new ABVariableInt("VIP.PointsRequired.LevelThree", 4250, null, null);
        VIP_POINTS_REQUIRED_LEVEL_FOUR = new ABVariableInt("VIP.PointsRequired.LevelFour", 12500, null, null);
        VIP_POINTS_REQUIRED_LEVEL_FIVE = new ABVariableInt("VIP.PointsRequired.LevelFive", 25000, null, null);
        VIP_POINTS_REQUIRED_LEVEL_SIX = new ABVariableInt("VIP.PointsRequired.LevelSix", 50000, null, null);
        // Every VIP toast is on for 30. Level-up is off for 300, while the timer and unlocked
        // toasts are off for 120.
        VIP_TOAST_LEVEL_UP_TIME_ON = new ABVariableFloat("VIP.Toast.LevelUpTimeOn", 30, null, null);
        VIP_TOAST_LEVEL_UP_TIME_OFF = new ABVariableFloat("VIP.Toast.LevelUpTimeOff", 300, null, null);
        VIP_TOAST_TIMER_TIME_ON = new ABVariableFloat("VIP.Toast.ExpiringTimeOn", 30, null, null);
        VIP_TOAST_TIMER_TIME_OFF = new ABVariableFloat("VIP.Toast.ExpiringTimeOff", 120, null, null);
        VIP_TOAST_UNLOCKED_TIME_ON = new ABVariableFloat("VIP.Toast.UnlockedTimeOn", 30, null, null);
        VIP_TOAST_UNLOCKED_TIME_OFF = new ABVariableFloat("VIP.Toast.UnlockedTimeOff", 120, null, null);
    }
}
