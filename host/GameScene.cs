// GameScene as the engine would load it: the Support objects with their samples (block holder, the
// ten block prefabs, adder, nine field items, four balls, effects), walls and floor, the cat and its
// aim line, the shoot zones and the UI with its popups and buttons. Blank art. World units are the
// UI's: the screen is 720 x 1280 around the origin.
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
    public const float BoardY = 150f, FloorY = -330f;

    public static void Build()
    {
        // Everything visible is hung under this UI node on the UI layer. Blocks, balls, walls and
        // floor sit in world space beside it.
        var ui = Kit.Node("UI");
        ui.layer = LayerMask.NameToLayer("UI");
        // The name PopupParent matters: Host.Popups looks up active objects by exactly this name
        // and lists their active children as open popups.
        var pop = Kit.Node("PopupParent", ui).AddComponent<PopupParent>();
        // The board has no parent and sits BoardY units above the origin. The walls' top and the
        // block prefabs are placed relative to it.
        var board = Kit.Node("Board", (Transform)null, 0, BoardY);

        // walls and floor
        Box(Kit.Node("Wall_Left", (Transform)null, -380, 0), 40, 2000).gameObject.layer = LayerMask.NameToLayer("Wall");
        // The side walls are 40 wide, centred at ±380, so their inner faces are at ±360. That
        // matches the 720-wide screen, and balls bounce off the screen edges.
        Box(Kit.Node("Wall_Right", (Transform)null, 380, 0), 40, 2000).gameObject.layer = LayerMask.NameToLayer("Wall");
        // The top wall is centred at 150 + 531 = 681. Its lower face is at 661.
        Box(Kit.Node("Wall_Top", (Transform)null, 0, BoardY + 531), 800, 40).gameObject.layer = LayerMask.NameToLayer("Wall");
        // The floor is centred at FloorY - 34 = -364 and is 40 tall. Its top face is at -344, 14
        // units below the Balls parent at FloorY.
        var floor = Kit.Node("Floor", (Transform)null, 0, FloorY - 34);
        Box(floor, 800, 40);
        floor.AddComponent<CatchGrass>();

        // blocks
        var blocks = board.AddComponent<BlockSupport>();
        blocks.holderSample = Player.Prefab(() =>
        {
            var h = Kit.Node("BlockHolder").AddComponent<BlockHolder>();
            h.gloodLabel = Kit.Fill(Kit.Node("Glood", h.gameObject).AddComponent<ImageNumber>());
            return h.gameObject;
        });
        blocks.blockSamples = new[]
        {
            BlockPrefab<Block>("Block"), BlockPrefab<TriBlock>("TriBlock"), Domino(), BlockPrefab<NinjaBlock>("NinjaBlock"),
            BlockPrefab<BoltBlock>("BoltBlock", trigger: true), Ice(), BlockPrefab<CloudBlock>("CloudBlock", trigger: true, wide: true),
            BlockPrefab<HideBlock>("HideBlock"), BlockPrefab<MetalBlock>("MetalBlock", wide: true), BlockPrefab<MirrorBlock>("MirrorBlock"),
        };
        // CloudBlock's RainSample is set on the built prefab. That works because BlockPrefab has
        // already added and filled the CloudBlock component.
        blocks.blockSamples[6].GetComponent<CloudBlock>().RainSample = Player.Prefab(() => Kit.Node("Rain"));
        blocks.adderSample = Player.Prefab(() =>
        {
            var a = Kit.Node("Adder").AddComponent<BallAdder>();
            // The adder gets a trigger circle of radius 0.3, in the same cell units as the blocks'
            // 0.98 boxes. Balls pass through it instead of bouncing.
            Circle(a.gameObject, 0.3f, true);
            a.gameObject.AddComponent<UIPlaySound>();
            a.gameObject.AddComponent<UIPlaySoundOption>();
            a.effectSample = Player.Prefab(() => { var e = Kit.Node("AdderEffect"); e.AddComponent<AdderEffect>(); return e; });
            Kit.Fill(a);
            return a.gameObject;
        });
        blocks.beamSample = Effect<BeamEffect>("Beam");
        blocks.boomSample = Effect<boomDestroy>("Boom");
        blocks.boomSample.GetComponent<boomDestroy>().deadLine = 0.5f;
        blocks.bellSample = Player.Prefab(() =>
        {
            var b = Kit.Fill(Kit.Node("Bell").AddComponent<BellDisableer>());
            // The bell prefab is stored inactive, so each copy starts hidden.
            b.gameObject.SetActive(false);
            return b.gameObject;
        });
        blocks.clearEffect = Effect<AllClearEffect>("AllClear");
        // AllClear gets a MeshRenderer on top of what Effect adds and fills.
        blocks.clearEffect.AddComponent<MeshRenderer>();
        blocks.nuRecordEffect = Effect<boomDestroy>("NuRecord");
        // The warning is a single object under the board, not a prefab. It is filled and then
        // switched off until shown.
        blocks.warnEffect = Kit.Fill(Kit.Node("Warning", board).AddComponent<WarningEffect>()).gameObject;
        blocks.warnEffect.SetActive(false);
        blocks.scoreText = Kit.Label(ui, "Label_Stage");
        // Fill runs last, so it fills only the BlockSupport fields that are still null. The
        // samples set above are kept.
        Kit.Fill(blocks);

        // field items
        var items = board.AddComponent<FieldItemSupport>();
        items.holderSample = Player.Prefab(() => Kit.Fill(Kit.Node("ItemHolder").AddComponent<ItemHolder>()).gameObject);
        // Index 0 is null, and the ten entries line up with Host's Items table ("" first). The
        // three beam items differ only in the beamKind passed in: 1, 2 or 3.
        items.Samples = new List<GameObject> { null, Item<BeamItem>("BeamX", 1), Item<BeamItem>("BeamY", 2), Item<BeamItem>("BeamCross", 3),
            Item<CopyItem>("Copy"), Item<BounceItem>("Bounce"), Item<RandomShotItem>("RandomShot"), Item<DeadItem>("Dead"), Item<JumpItem>("Jump"), Item<StarItem>("Star") };
        items.starEffectSample = Effect<StarEffect>("StarEffect");
        // The star label carries its own boomDestroy with a deadLine of 1, so each copy removes
        // itself.
        items.starLabelSample = Player.Prefab(() => { var l = Kit.Node("StarLabel"); l.AddComponent<UILabel>(); l.AddComponent<boomDestroy>().deadLine = 1f; return l; });
        // Field items show their popups under the same PopupParent that Host reads.
        items.PopupParent = pop.transform;
        Kit.Fill(items);

        // balls, the cat and the aim line
        var balls = Kit.Node("BallSupport").AddComponent<BallSupport>();
        // The Balls parent sits at FloorY. The aim arrow and the cat are its children, so both are
        // placed relative to the floor line.
        balls.ballParent = Kit.Node("Balls", (Transform)null, 0, FloorY).transform;
        balls.ballSample = Ball<Broker>("Ball");
        balls.copyballSample = Ball<CopyBroker>("CopyBall");
        balls.bounceballSample = Ball<BounceBroker>("BounceBall");
        balls.bcballSample = Ball<BCBroker>("BouncyCopyBall");
        var arrow = Kit.Node("ShootArrow", balls.ballParent).AddComponent<ArrowLiner>();
        // The cap is a SpriteRenderer, which is not a MonoBehaviour, so Effect leaves it unfilled.
        arrow.CapSample = Effect<SpriteRenderer>("Cap");
        arrow.BallSample = balls.ballSample;
        foreach (var line in new[] { "mainLine", "subLine" })
        {
            var p = Kit.Node(line, arrow.gameObject).AddComponent<ObjectParade>();
            p.Sample = Player.Prefab(() => { var d = Kit.Node("Dot"); d.AddComponent<SpriteRenderer>(); d.AddComponent<ArrowChild>(); return d; });
            // The loop strings double as ArrowLiner field names. If one does not match a public
            // field, GetField returns null and SetValue throws.
            typeof(ArrowLiner).GetField(line).SetValue(arrow, p);
        }
        balls.ShootArrow = arrow.gameObject;
        balls.ArrowMaker = arrow;
        var cat = Kit.Node("Cat", balls.ballParent, 0, -10).AddComponent<ShooterCat>();
        // Fill creates tween4 when it is null, so its style can only be set after this call.
        Kit.Fill(cat);
        cat.tween4.style = UITweener.Style.Loop;
        balls.Meow = cat;
        balls.BGWidget = Kit.Node("Screen", ui).AddComponent<UIWidget>();
        balls.BGWidget.width = 720;
        balls.BGWidget.height = 1280;
        // These two names are what Host.Drag looks up to send OnHover. The shoot zone is the one
        // with green set.
        Kit.Node("InputZone_Shoot", ui).AddComponent<InputZone>().green = true;
        Kit.Node("InputZone_Menu", ui).AddComponent<InputZone>().green = false;

        // UI: labels, buttons and the popups under PopupParent
        balls.IngreLabel = Kit.Label(ui, "Label_Balls");
        pop.m_StarLabel = Kit.Label(ui, "Label_Stars").gameObject;
        // Ranking and Shop are the same builders MainScene uses, so both scenes carry identical
        // popups.
        pop.rankingPop = MainScene.Ranking();
        pop.m_PopupShop = MainScene.Shop();

        var pause = Kit.Node("Pause", pop.gameObject).AddComponent<PauseUI>();
        pause.popPa = pop;
        // Pause starts inactive. It only shows once PauseButton opens it.
        pause.gameObject.SetActive(false);
        pop.pausePopup = pause;

        var over = Kit.Node("GameOver", pop.gameObject).AddComponent<GameOverUI>();
        over.PopPa = pop;
        // Fill sees the PopPa already set and leaves it. Kit.Button then reuses a child of the
        // same name if one exists; otherwise it creates the button node.
        Kit.Fill(over);
        Kit.Button(over.gameObject, "Btn_Home", over, "GoToHome");
        Kit.Button(over.gameObject, "Btn_Retry", over, "ResetGame");
        over.gameObject.SetActive(false);

        var cont = Kit.Node("Continue", pop.gameObject).AddComponent<ContinueUI>();
        cont.PopPa = pop;
        cont.gameOverPopup = over.gameObject;
        // videoButton is made before Fill, so Fill sees the field set and does not make a blank
        // child for it.
        cont.videoButton = Kit.Button(cont.gameObject, "Btn_Video", cont, "ContinueVideo").gameObject;
        Kit.Fill(cont);
        Kit.Button(cont.gameObject, "Btn_Star", cont, "ContinueStar");
        Kit.Button(cont.gameObject, "Btn_GiveUp", cont, "GiveUp");
        cont.gameObject.SetActive(false);
        pop.conPopup = cont;
        // The same Continue object is reachable from the popup parent and from BallSupport.
        balls.continuePopup = cont.gameObject;

        var skills = Kit.Node("Skills", pop.gameObject).AddComponent<ItemUseUI>();
        skills.PopPa = pop;
        Kit.Fill(skills);
        var close = Kit.Node("Btn_Close", skills.gameObject).AddComponent<PopupClose>();
        close.target = skills.gameObject;
        Kit.Button(skills.gameObject, "Btn_Close", close, "DoYourJob");
        // Four slots get kinds 1 to 4. Each shares the one close handler and points back at the
        // skills UI.
        for (int k = 1; k <= 4; k++)
        {
            var slot = Kit.Node("Slot_" + k, skills.gameObject).AddComponent<ItemSlot>();
            slot.kind = k; slot.close = close; slot.UImama = skills;
            // slot.name is Slot_k, so Kit.Button wires the node just made instead of adding a
            // second one.
            Kit.Button(skills.gameObject, slot.name, slot, "DoYourJob");
        }
        skills.gameObject.SetActive(false);

        var menu = Kit.Node("Menu", ui);
        var skillButton = Kit.Node("Btn_Skill", menu).AddComponent<PopupButton>();
        skillButton.Popup = skills.gameObject;
        Kit.Button(menu, "Btn_Skill", skillButton, "DoYourJob");
        var pauseButton = Kit.Node("Btn_Pause", menu).AddComponent<PauseButton>();
        pauseButton.Popup = pause.gameObject; pauseButton.UImama = pause;
        Kit.Button(menu, "Btn_Pause", pauseButton, "DoYourJob");
        var fast = Kit.Node("Btn_Fast", menu).AddComponent<FastButton>();
        // Both icons are set before Fill, so FastButton keeps these two instead of generated
        // placeholders.
        fast.icons = new[] { Kit.Node("Icon_x1", fast.gameObject), Kit.Node("Icon_x2", fast.gameObject) };
        Kit.Fill(fast);
        Kit.Button(menu, "Btn_Fast", fast, "DoYourJob");
        Kit.Fill(Kit.Node("Fish", ui).AddComponent<FishUI>());
        var background = Kit.Node("Background", ui);
        Kit.Add<AudioSource>(background).playOnAwake = false; // BGCollecter plays it
        var music = background.AddComponent<BGCollecter>();
        music.screenWidget = balls.BGWidget;
        Kit.Fill(music);
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false)
    {
        var b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        // Colliders are solid unless trigger is passed. Only bolt and cloud blocks, the adder and
        // items use triggers.
        b.isTrigger = trigger;
        return b;
    }

    static CircleCollider2D Circle(GameObject go, float r, bool trigger)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = r; c.isTrigger = trigger;
        return c;
    }

    static GameObject Effect<T>(string name) where T : Component
    {
        // Fill runs only for MonoBehaviour components. Engine components such as SpriteRenderer
        // are left as added.
        return Player.Prefab(() => { var e = Kit.Node(name); var c = e.AddComponent<T>(); if (c is MonoBehaviour m) Kit.Fill(m); return e; });
    }

    /// <summary>A block prefab, one cell (or two) of a holder scaled 100.</summary>
    static GameObject BlockPrefab<T>(string name, bool trigger = false, bool wide = false) where T : Block
    {
        return Player.Prefab(() =>
        {
            var go = Kit.Node(name);
            // A single block's box is 0.98 wide and spans -0.49 to 0.49. A wide box is 2.03 wide,
            // offset 0.515, so it spans -0.5 to 1.53 and covers its own cell and the one to its
            // right.
            var box = Box(go, wide ? 2.03f : 0.98f, 0.98f, trigger);
            if (wide) box.offset = new Vector2(0.515f, 0);
            var b = go.AddComponent<T>();
            Kit.Fill(b);
            return go;
        });
    }

    static GameObject Ice()
    {
        // ownSweat1 and ownSweat2 come from the IceBlock filled in BlockPrefab. They are moved
        // under a Sweat child of the block.
        var go = BlockPrefab<IceBlock>("IceBlock");
        var ice = go.GetComponent<IceBlock>();
        var sweat = Kit.Node("Sweat", go);
        ice.ownSweat1.transform.parent = sweat.transform;
        ice.ownSweat2.transform.parent = sweat.transform;
        return go;
    }

    /// <summary>The rainbow chain: a linked holder over the block, which shows once the link is broken.</summary>
    static GameObject Domino()
    {
        var go = BlockPrefab<DominoBlock>("DominoBlock");
        var domino = go.GetComponent<DominoBlock>();
        Player.Prefab(() =>
        {
            // The loop runs once. It makes Link_0, a BlockHolder with a Glood label and a plain
            // 0.98 Block child, and adds it to the domino's blockCont.
            for (int i = 0; i < 1; i++)
            {
                var h = Kit.Node("Link_" + i, go).AddComponent<BlockHolder>();
                h.gloodLabel = Kit.Fill(Kit.Node("Glood", h.gameObject).AddComponent<ImageNumber>());
                var link = Kit.Node("Block", h.gameObject);
                Box(link, 0.98f, 0.98f);
                Kit.Fill(link.AddComponent<Block>());
                domino.blockCont.Add(h);
            }
            return go;
        });
        return go;
    }

    static GameObject Item<T>(string name, int beamKind = 0) where T : FieldItem
    {
        return Player.Prefab(() =>
        {
            var go = Kit.Node(name);
            Circle(go, 0.3f, true);
            go.AddComponent<UIPlaySound>();
            go.AddComponent<UIPlaySoundOption>();
            var item = go.AddComponent<T>();
            // beamKind only reaches BeamItem. Other items ignore it, and item scripts are not
            // filled.
            if (item is BeamItem beam) beam.kind = beamKind;
            return go;
        });
    }

    static GameObject Ball<T>(string name) where T : Broker
    {
        return Player.Prefab(() =>
        {
            var go = Kit.Node(name);
            go.tag = "Ball";
            var body = go.AddComponent<Rigidbody2D>();
            // Zero gravity scale keeps gravity from pulling the balls.
            body.gravityScale = 0;
            // The ball's circle is solid with radius 13 in world units, so balls bounce off the
            // walls, floor and solid blocks.
            Circle(go, 13f, false);
            go.AddComponent<SpriteRenderer>();
            Kit.Fill(go.AddComponent<T>());
            // Ball prefabs are stored inactive. Copies start hidden until activated.
            go.SetActive(false);
            return go;
        });
    }
}
