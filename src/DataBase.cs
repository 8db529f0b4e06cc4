/*
 * Holds, on one instance kept from scene to scene, the stage table, the atlases and the play state
 * the scenes pass to each other. Awake loads the two atlases and fills mapData and bigMapData
 * once; any instance that is not GetInstance stops before loading. Keys in bigMapData point into
 * mapData, and each stage's name and content are read at the index CurrentLanguage returns.
 * CurrentSceneSetting keeps the previous scene, and BackButtonClickEvent gives the back key to the
 * highest registered handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scenes: the stage table and atlases, what is being played, the scene history and
/// the back key's handlers.
/// </summary>
public class DataBase : Singleton<DataBase> {
    /// <summary>
    /// LEVEL's first four values line up with bigMapData's four rows, Easy to Hidden. Prologue
    /// comes after them and has no row.
    /// </summary>
    public enum LEVEL { Easy, Normal, Hard, Hidden, Prologue }
    public enum SCENE { WorldMap, NormalList, BigmapList, Game, Intro, Ending }
    public enum MAP { Normal, Big }

    [System.Serializable]
    public class MapData {
        /// <summary>
        /// name and content each hold one string per language slot, seven in all, read at
        /// CurrentLanguage.
        /// </summary>
        public bool bigMap;
        public string[] name;
        public string[] content;
        public int width;
        public int height;
        // Pixels from the atlas's left and top.
        public int xPos;
        public int yPos;
        // Side of one piece of a big map, 0 for a one-piece stage.
        public int size;
        // 1-based pieces that start finished, because they have no filled cell.
        public List<int> completeDivision;

        /// <summary>
        /// Stores every argument as given; completeDivision keeps the caller's list object.
        /// </summary>
        public MapData(bool bigMap, string[] name, string[] content, int width, int height, int xPos, int yPos, int size, List<int> completeDivision) {
            this.bigMap = bigMap;
            this.name = name;
            this.content = content;
            this.width = width;
            this.height = height;
            this.xPos = xPos;
            this.yPos = yPos;
            this.size = size;
            this.completeDivision = completeDivision;
        }
    }

    public class BigMapData {
        /// <summary>
        /// mapData keys, in the order the level lists them.
        /// </summary>
        public string[] mapKey;
    }

    public delegate void PopupDelegate();

    /// <summary>
    /// Keys are strings such as 1 or 10001, filled once in Awake.
    /// </summary>
    public Dictionary<string, MapData> mapData = new Dictionary<string, MapData>();
    public BigMapData[] bigMapData;
    public Texture2D normalMapAtlas;
    public Texture2D bigMapAtlas;

    public LEVEL playLevel;
    public MAP playMap;
    public SCENE curScene = SCENE.WorldMap;
    public SCENE prevScene;
    public string curStage;
    public int curStageNum;
    public MapData curStageData;
    public int bigMapZoneNum;
    public bool stageClr;
    // Empty, not null, as Unity's serializer leaves a component's public arrays.
    public string[] curNormalStageSet = new string[0];
    public bool[] isClearNormalStageSet = new bool[0];
    public bool[] isClearBigmapStageSet = new bool[0];
    /// <summary>
    /// -1 lies outside every page index.
    /// </summary>
    public int curNormalPageNum = -1;
    public int adTimeCount;
    public int adClearCount;
    public GameObject curUiObj;
    public Vector3 bigMapAnimationStartPos;

    public static bool testMode = false;
    public static bool gameSkipMode = false;

    /// <summary>
    /// Back-key handlers, tried from the double popup down to the scene's own back.
    /// </summary>
    public PopupDelegate popUpDelegate;
    public PopupDelegate doublePopUpDelegate;
    public PopupDelegate backButtonClickDelegate;

    // Index into MapData.name and content: French, Spanish, German, Russian, Korean, Japanese,
    // then English for every other language.
    public int CurrentLanguage {
        get {
            // Application.systemLanguage is read on every get, so the index follows the device
            // setting at the time of the call.
            switch (Application.systemLanguage) {
                case SystemLanguage.French: return 0;
                case SystemLanguage.Spanish: return 1;
                case SystemLanguage.German: return 2;
                case SystemLanguage.Russian: return 3;
                case SystemLanguage.Korean: return 4;
                case SystemLanguage.Japanese: return 5;
                default: return 6;
            }
        }
    }

    /// <summary>
    /// Seven slots, the length of every name and content array below.
    /// </summary>
    public int LanguageNum { get { return 7; } }

    protected override void Awake() {
        base.Awake();
        // base.Awake runs first. An instance that is not GetInstance then stops here, so only the
        // kept one loads the atlases and fills the tables.
        if (GetInstance != this) return;

        // Resources.Load returns null when no asset has the name, which leaves the atlas field
        // null.
        normalMapAtlas = Resources.Load<Texture2D>("NormalMapAtlas");
        bigMapAtlas = Resources.Load<Texture2D>("BigMapAtlas");

        // The pictures are drawn by tools/draw_atlases.py at these positions.
        string[] noContent = { "", "", "", "", "", "", "" };
        // Stages 1 to 7 are 10 by 10 pictures in a row, xPos stepping by 10 from 0 to 60 at yPos
        // 0. Stages 10 to 16 repeat that row at yPos 10.
        mapData.Add("1", new MapData(false, new[] { "Cœur", "Corazón", "Herz", "Сердце", "하트", "ハート", "Heart" }, noContent, 10, 10, 0, 0, 0, new List<int>()));
        mapData.Add("2", new MapData(false, new[] { "Flèche", "Flecha", "Pfeil", "Стрелка", "화살표", "矢印", "Arrow" }, noContent, 10, 10, 10, 0, 0, new List<int>()));
        mapData.Add("3", new MapData(false, new[] { "Maison", "Casa", "Haus", "Дом", "집", "家", "House" }, noContent, 10, 10, 20, 0, 0, new List<int>()));
        mapData.Add("4", new MapData(false, new[] { "Croix", "Cruz", "Kreuz", "Крест", "십자가", "十字", "Cross" }, noContent, 10, 10, 30, 0, 0, new List<int>()));
        mapData.Add("5", new MapData(false, new[] { "Lettre A", "Letra A", "Buchstabe A", "Буква A", "글자 A", "文字A", "Letter A" }, noContent, 10, 10, 40, 0, 0, new List<int>()));
        mapData.Add("6", new MapData(false, new[] { "Arbre", "Árbol", "Baum", "Дерево", "나무", "木", "Tree" }, noContent, 10, 10, 50, 0, 0, new List<int>()));
        mapData.Add("7", new MapData(false, new[] { "Étoile", "Estrella", "Stern", "Звезда", "별", "星", "Star" }, noContent, 10, 10, 60, 0, 0, new List<int>()));
        // Stage 8 is 20 by 20 with pieces of side 10, so 2 by 2 pieces numbered 1 to 4, and piece
        // 2 starts complete.
        mapData.Add("8", new MapData(true, new[] { "Ballon", "Globo", "Ballon", "Шарик", "풍선", "風船", "Balloon" },
            new[] { "Un ballon flotte sur l'herbe.", "Un globo flota sobre la hierba.", "Ein Ballon schwebt über dem Gras.", "Шарик парит над травой.",
                "풍선이 풀밭 위에 떠 있다.", "風船が草の上に浮かぶ。", "A balloon floats over the grass." }, 20, 20, 20, 20, 10, new List<int> { 2 }));
        // Stage 9 is 15 by 15 at 0, 20, below the two 10-pixel rows and left of stage 8's square,
        // which starts at x 20.
        mapData.Add("9", new MapData(false, new[] { "Champignon", "Seta", "Pilz", "Гриб", "버섯", "キノコ", "Mushroom" }, noContent, 15, 15, 0, 20, 0, new List<int>()));
        mapData.Add("10", new MapData(false, new[] { "Clé", "Llave", "Schlüssel", "Ключ", "열쇠", "鍵", "Key" }, noContent, 10, 10, 0, 10, 0, new List<int>()));
        mapData.Add("11", new MapData(false, new[] { "Poisson", "Pez", "Fisch", "Рыба", "물고기", "魚", "Fish" }, noContent, 10, 10, 10, 10, 0, new List<int>()));
        mapData.Add("12", new MapData(false, new[] { "Tasse", "Taza", "Tasse", "Чашка", "컵", "カップ", "Cup" }, noContent, 10, 10, 20, 10, 0, new List<int>()));
        mapData.Add("13", new MapData(false, new[] { "Parapluie", "Paraguas", "Schirm", "Зонт", "우산", "傘", "Umbrella" }, noContent, 10, 10, 30, 10, 0, new List<int>()));
        mapData.Add("14", new MapData(false, new[] { "Cloche", "Campana", "Glocke", "Колокол", "종", "鐘", "Bell" }, noContent, 10, 10, 40, 10, 0, new List<int>()));
        mapData.Add("15", new MapData(false, new[] { "Lettre Z", "Letra Z", "Buchstabe Z", "Буква Z", "글자 Z", "文字Z", "Letter Z" }, noContent, 10, 10, 50, 10, 0, new List<int>()));
        mapData.Add("16", new MapData(false, new[] { "Chat", "Gato", "Katze", "Кошка", "고양이", "猫", "Cat" }, noContent, 10, 10, 60, 10, 0, new List<int>()));

        // Each big map is 20 by 20 with 10-pixel pieces, four pieces each, at x 0, 20, 40, 60 and
        // 80 along y 0. 10002 starts with piece 3 complete and 40001 with piece 1.
        mapData.Add("10001", new MapData(true, new[] { "Soleil", "Sol", "Sonne", "Солнце", "해", "太陽", "Sun" },
            new[] { "Le soleil réveille la vallée.", "El sol despierta el valle.", "Die Sonne weckt das Tal.", "Солнце будит долину.",
                "해가 골짜기를 깨운다.", "太陽が谷を起こす。", "The sun wakes the valley." }, 20, 20, 0, 0, 10, new List<int>()));
        mapData.Add("10002", new MapData(true, new[] { "Cerf-volant", "Cometa", "Drachen", "Воздушный змей", "연", "凧", "Kite" },
            new[] { "Un cerf-volant danse dans le vent.", "Una cometa baila en el viento.", "Ein Drachen tanzt im Wind.", "Змей танцует на ветру.",
                "연이 바람 속에서 춤춘다.", "凧が風に踊る。", "A kite dances in the wind." }, 20, 20, 20, 0, 10, new List<int> { 3 }));
        mapData.Add("20001", new MapData(true, new[] { "Fleur", "Flor", "Blume", "Цветок", "꽃", "花", "Flower" },
            new[] { "Une fleur s'ouvre au jardin.", "Una flor se abre en el jardín.", "Im Garten blüht eine Blume.", "В саду раскрылся цветок.",
                "정원에 꽃이 핀다.", "庭に花が咲く。", "A flower opens in the garden." }, 20, 20, 40, 0, 10, new List<int>()));
        mapData.Add("30001", new MapData(true, new[] { "Château", "Castillo", "Burg", "Замок", "성", "城", "Castle" },
            new[] { "Un château garde la colline.", "Un castillo guarda la colina.", "Eine Burg bewacht den Hügel.", "Замок охраняет холм.",
                "성이 언덕을 지킨다.", "城が丘を守る。", "A castle guards the hill." }, 20, 20, 60, 0, 10, new List<int>()));
        mapData.Add("40001", new MapData(true, new[] { "Nuit", "Noche", "Nacht", "Ночь", "밤", "夜", "Night" },
            new[] { "La lune se lève sur les collines.", "La luna sale sobre las colinas.", "Der Mond geht über den Hügeln auf.", "Луна встаёт над холмами.",
                "언덕 위로 달이 뜬다.", "丘の上に月が昇る。", "The moon rises over the hills." }, 20, 20, 80, 0, 10, new List<int> { 1 }));

        // One row per level, Easy to Hidden, and every key here has an entry above. Easy has two
        // chapters; the others have one each.
        bigMapData = new[] {
            new BigMapData { mapKey = new[] { "10001", "10002" } },
            new BigMapData { mapKey = new[] { "20001" } },
            new BigMapData { mapKey = new[] { "30001" } },
            new BigMapData { mapKey = new[] { "40001" } }
        };
    }

    public void CurrentSceneSetting(SCENE scene) {
        // prevScene changes only when the scene does. Going WorldMap to NormalList sets prevScene
        // to WorldMap; a second call with NormalList leaves it at WorldMap rather than NormalList.
        if (curScene != scene) {
            prevScene = curScene;
            curScene = scene;
        }
    }

    // The back key closes the top popup first, then an open panel, and only then leaves the scene.
    public void BackButtonClickEvent() {
        // Only one handler runs per press, and with all three null the press does nothing.
        if (doublePopUpDelegate != null) doublePopUpDelegate();
        else if (popUpDelegate != null) popUpDelegate();
        else if (backButtonClickDelegate != null) backButtonClickDelegate();
    }

    // GameUImanager reads playMap when it posts the clear achievements.
    public void AchievementCheck(int level, MAP map) {
        // 0 to 4 map to Easy through Prologue in enum order.
        playLevel = (LEVEL)level;
        playMap = map;
    }

    // The chapter's finished illustration; the shipped files are blank placeholders.
    public Sprite LoadIllustSprite(string mapKey) {
        // Loads by key from the Illust folder under Resources, for example Illust/10001.
        // Resources.Load returns null when nothing has that path.
        return Resources.Load<Sprite>("Illust/" + mapKey);
    }
}
