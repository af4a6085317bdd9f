/*
 * Names the game's scenes from None (0) through HomeADSBox (32). Values follow declaration order,
 * so inserting a member renumbers every later one.
 */
namespace OBTAVEL
{
    public enum Scenes
    {
        /// <summary>
        /// Being zero, None is what an unset Scenes field holds.
        /// </summary>
        None,
        Push,
        RateMeScene,
        MainMenu,
        PurchaseMeNew,
        NewAdsDemo,
        Intro,
        DressScout,
        WakeUpLouie,
        WakeUpArchie,
        WakeUpToni,
        WakeUpMark,
        Intermediate,
        TiesDistribution,
        Pairing,
        Crossing,
        BerriesEntry,
        BerriesShooter,
        MushroomsEntry,
        MushroomsGame,
        TentAssembling,
        BonfireGame,
        BoilerGame,
        TiesDistibution2,
        TimeToSleep,
        TimeToSleep2,
        Map,
        Intermediate2,
        RavineGame,
        SaveLouie,
        FlagInForest,
        Final,
        HomeADSBox,
    }
}
