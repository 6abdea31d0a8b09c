/*
 * Registers the "mainmenu" builder. It makes the shared objects, then a root canvas holding every
 * menu controller, each with its container and labels built by hand. It finishes with one Fill.all
 * over the canvas to create whatever fields are still unset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "mainmenu" scene: the menu, the daily bonus, the garage, the level and mode screens and the
/// other panels, under one canvas.
/// </summary>
public static class MenuScene {
    public static void register() {
        Host.RegisterScene("mainmenu", build);
    }

    /// <summary>
    /// The shared objects are scene roots outside the canvas, so the final Fill.all does not walk
    /// them again.
    /// </summary>
    static void build() {
        Common.build();
        Transform canvas = new GameObject("MenuCanvas").transform;

        DailyBonusController bonus = Common.make<DailyBonusController>("DailyBonusController", canvas);
        bonus.container = Common.panel(bonus);
        bonus.dailyBonuses = new List<DailyBonus>();
        // Four slots, Slot1 to Slot4, each a child of the container; slot 2, for example, gets the
        // labels "Slot2Day" and "Slot2Gift" and a "Slot2Wait" child holding "Slot2WaitTimeLeft".
        // The gift objects stay null here: the final Fill.all reaches them through the list and,
        // for the first slot, creates "giftTicketSmall0" and the like under the
        // DailyBonusController object.
        for (int i = 1; i <= 4; i++) {
            Transform t = Common.child(bonus.container.transform, "Slot" + i).transform;
            DailyBonus slot = new DailyBonus();
            slot.dayLabel = Common.label(t, "Slot" + i + "Day", "");
            slot.giftLabel = Common.label(t, "Slot" + i + "Gift", "");
            slot.claimButtonGO = Common.label(t, "Slot" + i + "Claim", "CLAIM NOW").gameObject;
            slot.DoubleVideo = Common.label(t, "Slot" + i + "ClaimDouble", "CLAIM DOUBLE (video)").gameObject;
            slot.claimedGO = Common.label(t, "Slot" + i + "Claimed", "CLAIMED").gameObject;
            slot.waitGO = Common.child(t, "Slot" + i + "Wait");
            slot.waitTimeLeftLabel = Common.label(slot.waitGO.transform, "Slot" + i + "WaitTimeLeft", "");
            bonus.dailyBonuses.Add(slot);
        }

        GarageController garage = Common.make<GarageController>("GarageController", canvas);
        garage.container = Common.panel(garage);
        garage.carLabel = Common.label(garage.container.transform, "Car", "");
        garage.itemsLabel = Common.label(garage.container.transform, "CarItems", "");
        // Outside the container, like the settings panel's label in Common.build, and hidden at
        // start.
        garage.NetWorking = Common.label(garage.transform, "NetWorkingPanel", "connecting...").gameObject;
        garage.NetWorking.SetActive(false);

        LevelMenuController levelMenu = Common.make<LevelMenuController>("LevelMenuController", canvas);
        levelMenu.container = Common.panel(levelMenu);
        string[] themes = { "desert", "cityday", "snow" };
        // Level ids are "0", "1" and "2", so DataController stores their unlock flags under
        // "levelUnlocked0" to "levelUnlocked2". sceneBg uses the same theme names as GameScene's
        // "Theme/..." resources, and level 0 has no unlock text.
        string[] unlock = { "", "watch a video to unlock", "unlock for 10000 coins" };
        levelMenu.levels = new LevelItem[3];
        for (int i = 0; i < 3; i++) {
            LevelItem item = levelMenu.levels[i] = Common.make<LevelItem>("Level" + i, levelMenu.container.transform);
            item.level = new LevelData { id = i.ToString(), sceneBg = themes[i] };
            item.level.titlename = Common.label(item.transform, "Level" + i, themes[i]);
            item.level.lockIcon = Common.label(item.transform, "Level" + i + "Lock", "LOCKED").gameObject;
            item.level.lockInfo = Common.label(item.transform, "Level" + i + "LockInfoPanel", unlock[i]).gameObject;
            item.level.lockInfo.SetActive(false);
        }

        ModeSelectController modes = Common.make<ModeSelectController>("ModeSelectController", canvas);
        modes.container = Common.panel(modes);
        // Four modes: endless one-way, endless two-way, time attack and free ride, the last two
        // one-way; each label reads like "ENDLESS TWO_WAY".
        GameType[] types = { GameType.ENDLESS, GameType.ENDLESS, GameType.TIME_ATTACK, GameType.FREE_RIDE };
        LaneType[] lanes = { LaneType.ONE_WAY, LaneType.TWO_WAY, LaneType.ONE_WAY, LaneType.ONE_WAY };
        modes.modes = new List<GameModeData>();
        for (int i = 0; i < 4; i++)
            modes.modes.Add(new GameModeData { go = Common.label(modes.container.transform, "Mode" + i, types[i] + " " + lanes[i]).gameObject, gameType = types[i], laneType = lanes[i] });

        MenuController menu = Common.make<MenuController>("MenuController", canvas);
        // The main menu panel and the play-now label are direct canvas children and are active
        // from the start.
        menu.containerGO = Common.child(canvas, "MainMenuPanel");
        menu.playnowGO = Common.label(canvas, "PlayNowPanel", "PLAY NOW").gameObject;
        menu.freerewardGo = Common.make<Animation>("FreeReward", menu.containerGO.transform).gameObject;
        menu.freeRewardRedPoint = Common.label(menu.containerGO.transform, "DailyBonusRedPoint", "bonus ready").gameObject;
        menu.freeticketGo = Common.label(menu.containerGO.transform, "FreeTicketBadge", "free tickets").gameObject;
        menu.ticketParticles = Common.make<ParticleSystem>("TicketParticles", canvas);
        menu.ticketParticles.playOnAwake = false;
        menu.garageController = garage;
        // Found by type: it is the one Common.build made at the top, so this line must stay after
        // that call.
        menu.settingsController = Object.FindObjectOfType<SettingsController>();
        // Levels 1 and 2, the two whose lock info offers a way to unlock.
        menu.l1 = levelMenu.levels[1];
        menu.l2 = levelMenu.levels[2];

        // These get no fields here; the Fill.all below gives them their unset ones.
        Common.make<SharedMenusController>("SharedMenusController", canvas);
        Common.make<PassCodeController>("PassCodeController", canvas);
        Common.make<StoreController>("StoreController", canvas);
        Common.make<StarterPackController>("StarterPackController", canvas);
        Common.make<MiniGameController>("MiniGameController", canvas);
        Common.make<HighlightController>("HighlightController", canvas);
        Common.make<ShareController>("ShareController", canvas);
        Fill.all(canvas.gameObject);
    }
}
