/*
 * Runs one round of a stacking game in which tapping drops turtles that build a tower. Awake picks
 * a random sky set, reads sound and ad settings, and fits the camera, spawn limits and on-screen
 * pieces to one of three screen-size branches, then fills a pool of turtle objects. Start loads
 * saved totals, upgrade levels and the hat unlock strings, then runs the day intro that sets
 * start. While start is true and finished is false, Update spawns obstacle and pickup lanes as two
 * portals rise, spawns a turtle on each free tap, and ends the round when turtles run out or the
 * tower falls below the camera. Other scripts report height, casualties, gold and power-ups
 * through the public methods, which also advance hat-unlock progress; at round's end the stats
 * panel counts up the results, computes loot, and SavePrefs writes everything to PlayerPrefs and
 * reports to Game Center when it is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Manager : MonoBehaviour{
    
    /// <summary>
    /// Created in Awake only when ads have not been removed, with ShowOnLoad off, so it stays
    /// hidden until EndRound shows it; the quit, shop and next handlers destroy it by id.
    /// </summary>
    private iAdBanner basicbanner;
    private bool basicbanneron;

    /// <summary>
    /// Loaded from PlayerPrefs; when true, no banner exists, so every banner call is guarded by it.
    /// </summary>
    private bool removeads;
    private bool golddoubler;

    public GameObject timestwolabel;
    public GameObject totalsprite;

    private bool gamecenter;

    /// <summary>
    /// Game Center achievement ids for each hat track. Index i lines up with index i of the
    /// matching price array in SavePrefs, and each id is also a PlayerPrefs key that is set to 1
    /// once the achievement reports complete.
    /// </summary>
    private string[] gcturtlenames;
    private string[] gccasualtynames;
    private string[] gcgoldnames;
    private string[] gcprunenames;
    private string[] gcheightnames;
    private string[] gceggnames;
    private string[] gcdaynames;
    private string[] gcturkeynames;
    private string[] gcmushroomnames;

    /// <summary>
    /// backgrounds, skys, forests and grasses are all indexed by one random number from 0 to 5 in
    /// Awake, so each sprite array needs six entries and backgrounds needs at least four.
    /// </summary>
    public GameObject[] backgrounds;
    public Sprite[] skys;
    public Sprite[] forests;
    public Sprite[] grasses;
    public GameObject forestbackground;
    public GameObject grassbackground;

    public GameObject green;

    /// <summary>
    /// The turtle spawned most recently. Update keeps the name text above it, and SpawnDeathPlane
    /// aims at it, so it must be set before any bad lane can spawn a death plane.
    /// </summary>
    public GameObject created;
    public GameObject whitenametext;
    public GameObject blacknametext;

    public GameObject ship;
    public GameObject leftdeathplane;
    public GameObject rightdeathplane;

    /// <summary>
    /// Lane prefabs come in three parallel sets: these arrays, the "five" arrays and the "pad"
    /// arrays. Each Get method picks a set from the ipad and phonefive flags and indexes it with a
    /// fixed random range, so each array must hold at least as many entries as that range.
    /// </summary>
    public GameObject[] wingedbombs1x;
    public GameObject[] wingedbombs2x;
    public GameObject[] wingedbombs3x;
    public GameObject[] bigbombs;
    public GameObject[] floatingspikes1x;
    public GameObject[] floatingspikes2x;
    public GameObject[] boosts1x;
    public GameObject[] boosts2x;
    public GameObject[] golds;
    public GameObject[] prunes;
    public GameObject[] eggs;
    public GameObject[] turkeys;
    public GameObject[] mushrooms;

    public GameObject[] wingedbombs1xfive;
    public GameObject[] wingedbombs2xfive;
    public GameObject[] wingedbombs3xfive;
    public GameObject[] bigbombsfive;
    public GameObject[] floatingspikes1xfive;
    public GameObject[] floatingspikes2xfive;
    public GameObject[] boosts1xfive;
    public GameObject[] boosts2xfive;
    public GameObject[] goldsfive;
    public GameObject[] prunesfive;
    public GameObject[] eggsfive;
    public GameObject[] turkeysfive;
    public GameObject[] mushroomsfive;

    public GameObject[] wingedbombs1xpad;
    public GameObject[] wingedbombs2xpad;
    public GameObject[] wingedbombs3xpad;
    public GameObject[] bigbombspad;
    public GameObject[] floatingspikes1xpad;
    public GameObject[] floatingspikes2xpad;
    public GameObject[] boosts1xpad;
    public GameObject[] boosts2xpad;
    public GameObject[] goldspad;
    public GameObject[] prunespad;
    public GameObject[] eggspad;
    public GameObject[] turkeyspad;
    public GameObject[] mushroomspad;

    /// <summary>
    /// Set by HatInOut; DisplayTotalLoot then shows the exclamation on the results panel.
    /// </summary>
    private bool newhat;

    /// <summary>
    /// Start fills selectedhats with allhats[i] for each position i of the saved select string that
    /// holds '1', so allhats must be at least as long as that string.
    /// </summary>
    public Sprite[] allhats;
    public Sprite[] selectedhats;
    /// <summary>
    /// hatunlock and hatselect are 35-character strings, one character per hat. Start cuts them
    /// into fixed-width segments per track, unlock code sets a character to '2' in the unlock
    /// segment and '1' in the select segment, and SavePrefs joins the segments back in the same
    /// order; the widths and order here must match those in Start and SavePrefs.
    /// </summary>
    private string hatunlock;
    private string turtleunlock;
    private string tutorialunlock;
    private string casualtyunlock;
    private string goldunlock;
    private string pruneunlock;
    private string princessunlock;
    private string heightunlock;
    private string donorunlock;
    private string eggunlock;
    private string dayunlock;
    private string turkeyunlock;
    private string buttonunlock;
    private string upgradeunlock;
    private string shipunlock;
    private string mushroomunlock;
    private string hatselect;
    private int hatselecttotal;
    private string turtleselect;
    private string tutorialselect;
    private string casualtyselect;
    private string goldselect;
    private string pruneselect;
    private string princessselect;
    private string heightselect;
    private string donorselect;
    private string eggselect;
    private string dayselect;
    private string turkeyselect;
    private string buttonselect;
    private string upgradeselect;
    private string shipselect;
    private string mushroomselect;
    /// <summary>
    /// Every hat track uses the same five fields: a running total, the next threshold, the index of
    /// that threshold, the number of thresholds and the price table. A next value of 0 means every
    /// hat on that track is already unlocked, and each unlock check tests for it.
    /// </summary>
    private int totalturtles;
    private int turtlenext;
    private int turtleindex;
    private int turtlemax;
    private int[] turtlehatprices;
    private int totalcasualties;
    private int casualtynext;
    private int casualtyindex;
    private int casualtymax;
    private int[] casualtyhatprices;
    private int totalloot;
    private int goldnext;
    private int goldindex;
    private int goldmax;
    private int[] goldhatprices;
    private int totalprunes;
    private int prunenext;
    private int pruneindex;
    private int prunemax;
    private int[] prunehatprices;
    private float totalheight;
    private float heightnext;
    private int heightindex;
    private int heightmax;
    private float[] heighthatprices;
    private int totaleggs;
    private int eggnext;
    private int eggindex;
    private int eggmax;
    private int[] egghatprices;
    private int daynext;
    private int dayindex;
    private int daymax;
    private int[] dayhatprices;
    private int totalturkeys;
    private int turkeynext;
    private int turkeyindex;
    private int turkeymax;
    private int[] turkeyhatprices;
    private int totalmushrooms;
    private int mushroomnext;
    private int mushroomindex;
    private int mushroommax;
    private int[] mushroomhatprices;

    /// <summary>
    /// Set true by SpawnPoopTurtle. While it is true, taps spawn nothing and CheckFloor cannot end
    /// the round.
    /// </summary>
    public bool pooping;
    public GameObject[] poopturtles;
    private GameObject poopturtle;
    /// <summary>
    /// Spawn heights above the camera for poop turtles, indexed by prunelevel - 1, so they cover
    /// levels 1 to 5.
    /// </summary>
    private float[] poopoffsets;

    public GameObject princess;
    /// <summary>
    /// Levels 0 to 3 trigger a princess visit at princessheights[level], level 4 triggers the final
    /// ship, and 5 or above turns on the marathon lane table and suppresses the princess.
    /// </summary>
    private int princesslevel;
    private Vector3 savedposition;
    private bool showedprincess;
    /// <summary>
    /// Tower heights in metres at which each princess level triggers, 200 m apart.
    /// </summary>
    private float[] princessheights;
    public GameObject[] princessdrops;

    public GameObject finalship;
    public GameObject finalprincess;
    public GameObject[] fireworks;
    /// <summary>
    /// Firework spawn offsets. x is an absolute position; y is added to the camera height.
    /// </summary>
    private float[] xfireworks;
    private float[] yfireworks;

    public GameObject[] warnings;
    public GameObject[] dtops;
    public GameObject[] dbottoms;

    /// <summary>
    /// x positions of the five warning columns. Awake indexes them by warning index, so warnings,
    /// dtops and dbottoms must not hold more than five entries.
    /// </summary>
    private float[] fivepositions;

    public GameObject[] poopcorners;
    public GameObject[] rainbowcorners;
    public GameObject[] turkeycorners;
    public GameObject[] mushroomcorners;
    /// <summary>
    /// Four corner positions per screen branch, in the order bottom-left, bottom-right, top-right,
    /// top-left. The poop, rainbow, turkey and mushroom corner overlays rest at cornerstarts and
    /// tween to cornerends while their effect is active.
    /// </summary>
    private Vector3[] cornerstarts;
    private Vector3[] cornerends;

    public GameObject leftside;
    public GameObject rightside;

    public GameObject pauseblock;
    public GameObject sound;
    public GameObject ceiling;
    public GameObject badportal;
    public GameObject goodportal;
    public GameObject recycle;
    /// <summary>
    /// Each height is the portal's world y cut to an int. A lane spawns once the portal has risen
    /// at least spawncounter whole units since lastheight.
    /// </summary>
    private int badportalheight;
    private int badlastheight;
    private int badspawncounter;
    private int goodportalheight;
    private int goodlastheight;
    private int goodspawncounter;
    private bool musicon;
    private bool sfxon;
    public GameObject offmusic;
    public GameObject offsfx;
    public TextAsset textfile;
    private List<string> turtlenames;

    private string[] bombdeaths;
    private string[] spikedeaths;
    private string[] falldeaths;
    private string[] poopdeaths;

    /// <summary>
    /// Chosen from the screen size in Awake. At most one is true, and ipad is tested first
    /// everywhere.
    /// </summary>
    private bool phonefive;
    private bool ipad;
    /// <summary>
    /// The camera's y at the start of the round. EndRound tweens the camera back down to it, and
    /// CameraFollow tracks the princess only while the camera is above it.
    /// </summary>
    private float endyposition;
    /// <summary>
    /// Half-width used to clamp the x of a tapped spawn point.
    /// </summary>
    private float spawnedge;

    public LayerMask deathmask;

    /// <summary>
    /// Cycles 5, 4, 3, 2, 1, 5, … so that turtles spawned one after another sit at different
    /// depths.
    /// </summary>
    private int zdifferential;
    private float spawnoffset;

    /// <summary>
    /// Number of pool entries handed out so far. GetTurtlePool increments it before use, so it
    /// points one past the last entry returned.
    /// </summary>
    private int tpindex;

    private GameObject[] turtlepool;

    public bool finished;
    public bool start;
    public bool good;
    public bool plane;
    /// <summary>
    /// Set by both end-round coroutines so that a late height update cannot start a princess visit.
    /// </summary>
    private bool endround;

    public bool shipboosting;

    private int coinvalue;

    private bool bigturtles;
    private bool infiniteturtles;

    /// <summary>
    /// pooptime is the number of unspent poop-turtle charges. bigtime and infinitetime are the
    /// seconds left on the turkey and egg effects. The already flags show whether a countdown is
    /// running.
    /// </summary>
    public int pooptime;
    private float bigtime;
    private float infinitetime;
    private bool alreadybig;
    private bool alreadyinfinite;

    /// <summary>
    /// Percent chances, out of 100, used by GetGood. They are stacked in the order prune, egg,
    /// turkey, mushroom, gold.
    /// </summary>
    private float goldprob;
    public float pruneprob;
    public float eggprob;
    public float turkeyprob;
    public float mushroomprob;

    private int daycount;
    private int goldcount;
    private int previousgold;
    private int turtlecount;
    private int casualtiescount;

    /// <summary>
    /// Highest tower height reached this round, in metres. World y converts to metres as y * 3,
    /// which both CheckFloor and the ship boosts use.
    /// </summary>
    public float turtleheight;
    private float heighthighscore;
    private int goldhighscore;
    private int casualtieshighscore;
    private int loothighscore;
    private int turtlelevel;
    private int goldlevel;
    public int prunelevel;
    public int egglevel;
    public int turkeylevel;
    public int mushroomlevel;
    private int tomblevel;
    private int shiplevel;
    /// <summary>
    /// Price read from PlayerPrefs. After a round, the exclamation shows when banked gold exceeds
    /// it, and a value of 0 turns that check off.
    /// </summary>
    private int cheapest;

    public GameObject turtledisplay;
    public GameObject tcskull;
    public GameObject heightdisplay;
    public GameObject golddisplay;
    public GameObject deathdisplay;
    public GameObject daycountdisplay;
    private UILabel turtlelabel;
    private UILabel heightlabel;
    private UILabel goldlabel;
    private UILabel deathlabel;
    private UILabel daycountlabel;

    public UILabel boardlabel;
    public GameObject boardtext;
    public GameObject boardbackground;
    public GameObject daybackground;
    public GameObject donebackground;
    public GameObject doneheightsection;
    public GameObject donegoldsection;
    public GameObject donecasualtiessection;
    public GameObject donetotalsection;
    public GameObject doneshopbutton;
    public GameObject donenextbutton;
    public GameObject donestorybutton;
    public GameObject doneexclamation;

    public UILabel donedaylabel;
    public UILabel doneheightlabel;
    public UILabel donegoldlabel;
    public UILabel donecasualtieslabel;
    public UILabel donetotallootlabel;

    public UILabel heighthighscorelabel;
    public UILabel goldhighscorelabel;
    public UILabel casualtieshighscorelabel;
    public UILabel loothighscorelabel;
    public GameObject donetotallootdisplay;

    /// <summary>
    /// Loot multipliers for height, gold and casualties, in that order. Start derives them from
    /// upgrade levels.
    /// </summary>
    private float[] multipliers;
    public UILabel[] multiplierlabels;

    public GameObject pausebackground;

    void Awake(){

        // Fades in from black over half a second.
        CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f);

        // Game Center is used only when PlayerPrefs holds "y" under this key; the flag gates every
        // score and achievement report.
        if(PlayerPrefs.GetString("gcEnabled") == "y"){
            gamecenter = true;
            UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        }

        if(PlayerPrefs.GetInt("removeadsbought") == 1){
            removeads = true;
        }else{
            // Created hidden so the banner appears only when EndRound calls Show.
            basicbanner = iAdBannerController.instance.CreateAdBanner(TextAnchor.LowerCenter);
            basicbanner.ShowOnLoad = false;
        }
        
        // The int overload of Random.Range excludes its upper bound, so skynum is 0 to 5 and picks
        // a matching sky, forest and grass.
        int skynum = Random.Range(0, 6);
        backgrounds[0].GetComponent<SpriteRenderer>().sprite = skys[skynum];
        backgrounds[1].GetComponent<SpriteRenderer>().sprite = skys[skynum];
        backgrounds[2].GetComponent<SpriteRenderer>().sprite = skys[skynum];
        backgrounds[3].GetComponent<SpriteRenderer>().sprite = skys[skynum];
        forestbackground.GetComponent<SpriteRenderer>().sprite = forests[skynum];
        grassbackground.GetComponent<SpriteRenderer>().sprite = grasses[skynum];

        // Tints the board text to suit the sky: skies 0 to 2 share a blue, and 3, 4 and 5 each get
        // their own colour.
        if(skynum < 3){
            TweenColor.Begin(boardtext, 0.1f, new Color32(90, 190, 250, 255));
        }else if(skynum < 4){
            TweenColor.Begin(boardtext, 0.1f, new Color32(100, 210, 225, 255));
        }else if(skynum < 5){
            TweenColor.Begin(boardtext, 0.1f, new Color32(250, 150, 90, 255));
        }else if(skynum < 6){
            TweenColor.Begin(boardtext, 0.1f, new Color32(250, 135, 190, 255));
        }

        // A stored 0 means on, and GetInt returns 0 for a missing key, so music and effects start
        // on for a new player; the off icons show only when the value is nonzero.
        if(PlayerPrefs.GetInt("music") == 0){
            musicon = true;
            offmusic.SetActive(false);
        }else{
            musicon = false;
            offmusic.SetActive(true);
        }
        if(PlayerPrefs.GetInt("sfx") == 0){
            sfxon = true;
            offsfx.SetActive(false);
        }else{
            sfxon = false;
            offsfx.SetActive(true);
        }

        // On the first run, marks the tutorial as seen and sets the story level to 2.
        if(PlayerPrefs.GetInt("tutorial") == 0){
            PlayerPrefs.SetInt("tutorial", 1);
            PlayerPrefs.SetInt("storylevel", 2);
        }

        cornerstarts = new Vector3[4];
        cornerends = new Vector3[4];

        poopoffsets = new float[5];

        fivepositions = new float[5];

        // Resets the pause block to its small button scale; OnPauseClick enlarges it while the
        // game is paused.
        pauseblock.transform.localScale = new Vector3(1f, 1f, 1f);

        // Three layout branches keyed on pixel size. A 640 by 1136 screen takes the phonefive
        // branch; a 1536 by 2048 or 768 by 1024 screen takes the ipad branch; anything else uses
        // the default values.
        if(Screen.height > 1000 && Screen.height < 1200 && Screen.width > 600 && Screen.width < 700){
            phonefive = true;
            ipad = false;
            endyposition = 5.15f;
            spawnedge = 2f;

            Camera.main.orthographicSize = 5.25f;
            // This object carries the camera, so setting its position moves the view; z stays at
            // -10 in front of the sprites.
            gameObject.transform.position = new Vector3(0f, endyposition, -10f);

            cornerstarts[0] = new Vector3(-5f, -6.75f, 5f);
            cornerstarts[1] = new Vector3(5f, -6.75f, 5f);
            cornerstarts[2] = new Vector3(5f, 6.75f, 5f);
            cornerstarts[3] = new Vector3(-5f, 6.75f, 5f);
            cornerends[0] = new Vector3(-2.5f, -5f, 5f);
            cornerends[1] = new Vector3(2.5f, -5f, 5f);
            cornerends[2] = new Vector3(2.5f, 5f, 5f);
            cornerends[3] = new Vector3(-2.5f, 5f, 5f);

            // spawnoffset is how far above the camera centre a tapped turtle appears; poopoffsets
            // are the higher spawn points used for poop turtles.
            spawnoffset = 4.25f;
            poopoffsets[0] = 6.25f;
            poopoffsets[1] = 9.25f;
            poopoffsets[2] = 12.25f;
            poopoffsets[3] = 15.25f;
            poopoffsets[4] = 18.25f;

            leftside.transform.localPosition = new Vector3(-3.5f, 0, 10f);
            rightside.transform.localPosition = new Vector3(3.5f, 0f, 10f);
            // Each branch places the pause block at a corner spot; OnPauseClick restores these
            // same three spots when it unpauses.
            pauseblock.transform.localPosition = new Vector3(-2.35f, 4.65f, 5f);

            fivepositions[0] = -2.2f;
            fivepositions[1] = -1.1f;
            fivepositions[2] = 0f;
            fivepositions[3] = 1.1f;
            fivepositions[4] = 2.2f;
        }else if((Screen.height > 2000 && Screen.height < 2100 && Screen.width > 1500 && Screen.width < 1600) || (Screen.height > 1000 && Screen.height < 1100 && Screen.width > 700 && Screen.width < 800)){
            phonefive = false;
            ipad = true;
            endyposition = 5f;
            spawnedge = 2.75f;

            Camera.main.orthographicSize = 5f;
            gameObject.transform.position = new Vector3(0f, endyposition, -10f);

            cornerstarts[0] = new Vector3(-4.75f, -6f, 5f);
            cornerstarts[1] = new Vector3(4.75f, -6f, 5f);
            cornerstarts[2] = new Vector3(4.75f, 6f, 5f);
            cornerstarts[3] = new Vector3(-4.75f, 6f, 5f);
            cornerends[0] = new Vector3(-3f, -4.25f, 5f);
            cornerends[1] = new Vector3(3f, -4.25f, 5f);
            cornerends[2] = new Vector3(3f, 4.25f, 5f);
            cornerends[3] = new Vector3(-3f, 4.25f, 5f);

            spawnoffset = 4f;
            poopoffsets[0] = 6f;
            poopoffsets[1] = 9f;
            poopoffsets[2] = 12f;
            poopoffsets[3] = 15f;
            poopoffsets[4] = 18f;

            leftside.transform.localPosition = new Vector3(-4.25f, 0, 10f);
            rightside.transform.localPosition = new Vector3(4.25f, 0f, 10f);
            pauseblock.transform.localPosition = new Vector3(-3.25f, 4.65f, 5f);

            fivepositions[0] = -3f;
            fivepositions[1] = -1.5f;
            fivepositions[2] = 0f;
            fivepositions[3] = 1.5f;
            fivepositions[4] = 3f;
        }else{
            phonefive = false;
            ipad = false;
            endyposition = 5f;
            spawnedge = 2.25f;

            Camera.main.orthographicSize = 5f;
            gameObject.transform.position = new Vector3(0f, endyposition, -10f);

            cornerstarts[0] = new Vector3(-4.25f, -6f, 5f);
            cornerstarts[1] = new Vector3(4.25f, -6f, 5f);
            cornerstarts[2] = new Vector3(4.25f, 6f, 5f);
            cornerstarts[3] = new Vector3(-4.25f, 6f, 5f);
            cornerends[0] = new Vector3(-2.25f, -4.25f, 5f);
            cornerends[1] = new Vector3(2.25f, -4.25f, 5f);
            cornerends[2] = new Vector3(2.25f, 4.25f, 5f);
            cornerends[3] = new Vector3(-2.25f, 4.25f, 5f);

            spawnoffset = 4f;
            poopoffsets[0] = 6f;
            poopoffsets[1] = 9f;
            poopoffsets[2] = 12f;
            poopoffsets[3] = 15f;
            poopoffsets[4] = 18f;

            leftside.transform.localPosition = new Vector3(-3.75f, 0, 10f);
            rightside.transform.localPosition = new Vector3(3.75f, 0f, 10f);
            pauseblock.transform.localPosition = new Vector3(-2.5f, 4.45f, 5f);

            fivepositions[0] = -2.5f;
            fivepositions[1] = -1.25f;
            fivepositions[2] = 0f;
            fivepositions[3] = 1.25f;
            fivepositions[4] = 2.5f;
        }

        // All four sets of corner overlays start at the resting positions, so none are visible
        // until an effect tweens them in.
        poopcorners[0].transform.localPosition = cornerstarts[0];
        poopcorners[1].transform.localPosition = cornerstarts[1];
        poopcorners[2].transform.localPosition = cornerstarts[2];
        poopcorners[3].transform.localPosition = cornerstarts[3];

        rainbowcorners[0].transform.localPosition = cornerstarts[0];
        rainbowcorners[1].transform.localPosition = cornerstarts[1];
        rainbowcorners[2].transform.localPosition = cornerstarts[2];
        rainbowcorners[3].transform.localPosition = cornerstarts[3];

        turkeycorners[0].transform.localPosition = cornerstarts[0];
        turkeycorners[1].transform.localPosition = cornerstarts[1];
        turkeycorners[2].transform.localPosition = cornerstarts[2];
        turkeycorners[3].transform.localPosition = cornerstarts[3];

        mushroomcorners[0].transform.localPosition = cornerstarts[0];
        mushroomcorners[1].transform.localPosition = cornerstarts[1];
        mushroomcorners[2].transform.localPosition = cornerstarts[2];
        mushroomcorners[3].transform.localPosition = cornerstarts[3];

        // These pieces are placed relative to the camera's half-height. With size 5, warnings sit
        // at y 4.25, dbottoms at 5, dtops at 7, the ceiling at 3.5, the bad portal at 9, the good
        // portal at 8 and recycle at -7.5.
        float camerasize = Camera.main.orthographicSize;

        for(int i = 0; i < warnings.Length; i++){
            warnings[i].transform.localPosition = new Vector3(fivepositions[i], camerasize - 0.75f, 10f);
            dtops[i].transform.localPosition = new Vector3(fivepositions[i], camerasize + 2f, 10f);
            dbottoms[i].transform.localPosition = new Vector3(fivepositions[i], camerasize, 10f);
        }

        ceiling.transform.localPosition = new Vector3(0f, camerasize - 1.5f, 10f);
        badportal.transform.localPosition = new Vector3(0f, camerasize + 4f, 10f);
        goodportal.transform.localPosition = new Vector3(0f, camerasize + 3f, 10f);
        recycle.transform.localPosition = new Vector3(0f, -1f * (camerasize + 2.5f), 10f);

        // Builds all 500 pooled turtles up front so that spawning during play reuses inactive
        // objects.
        tpindex = 0;
        turtlepool = new GameObject[500];
        EstablishTurtlePool();
    }

	void Start (){

        basicbanneron = false;

        // When the doubler has been bought, DisplayTotalLoot runs the x2 animation and
        // GoldDoubleShift doubles the loot before saving.
        if(PlayerPrefs.GetInt("doublerbought") == 1){
            golddoubler = true;
        }else{
            golddoubler = false;
        }

        timestwolabel.SetActive(false);
        totalsprite.SetActive(false);

        gcturtlenames = new string[4];
        gcturtlenames[0] = "toupee";
        gcturtlenames[1] = "mohawk";
        gcturtlenames[2] = "marge";
        gcturtlenames[3] = "rainbow";
        gccasualtynames = new string[2];
        gccasualtynames[0] = "skullhead";
        gccasualtynames[1] = "hornedskull";
        gcgoldnames = new string[4];
        gcgoldnames[0] = "bling";
        gcgoldnames[1] = "bishop";
        gcgoldnames[2] = "trophyhat";
        gcgoldnames[3] = "crown";
        gcprunenames = new string[2];
        gcprunenames[0] = "skullbeanie";
        gcprunenames[1] = "skullcrown";
        gcheightnames = new string[4];
        gcheightnames[0] = "bunny";
        gcheightnames[1] = "bat";
        gcheightnames[2] = "chicken";
        gcheightnames[3] = "pinkllama";
        gceggnames = new string[2];
        gceggnames[0] = "flowerpot";
        gceggnames[1] = "icecream";
        gcdaynames = new string[4];
        gcdaynames[0] = "chef";
        gcdaynames[1] = "wizard";
        gcdaynames[2] = "tophat";
        gcdaynames[3] = "vikinghat";
        gcturkeynames = new string[2];
        gcturkeynames[0] = "tomato";
        gcturkeynames[1] = "pinkbroccoli";
        gcmushroomnames = new string[2];
        gcmushroomnames[0] = "redtario";
        gcmushroomnames[1] = "greentario";

        // Parks the name text off to the side until GenerateName and NameFollow bring it onto a
        // turtle.
        whitenametext.transform.position = new Vector3(10f, 5f, 0f);

        sound.GetComponent<SoundManager>().PlayBackgroundMusic(1);

        // daycount counts completed days, so this round is day daycount + 1. previousgold is the
        // banked gold that SavePrefs adds this round's loot to.
        daycount = PlayerPrefs.GetInt("daycount");
        turtlecount = PlayerPrefs.GetInt("turtlecount");
        previousgold = PlayerPrefs.GetInt("goldcount");

        heighthighscore = PlayerPrefs.GetFloat("heighthighscore");
        goldhighscore = PlayerPrefs.GetInt("goldhighscore");
        casualtieshighscore = PlayerPrefs.GetInt("casualtieshighscore");
        loothighscore = PlayerPrefs.GetInt("loothighscore");

        turtlelevel = PlayerPrefs.GetInt("turtlelevel");
        goldlevel = PlayerPrefs.GetInt("goldlevel");
        prunelevel = PlayerPrefs.GetInt("prunelevel");
        egglevel = PlayerPrefs.GetInt("egglevel");
        turkeylevel = PlayerPrefs.GetInt("turkeylevel");
        mushroomlevel = PlayerPrefs.GetInt("mushroomlevel");
        tomblevel = PlayerPrefs.GetInt("tomblevel");
        shiplevel = PlayerPrefs.GetInt("shiplevel");
        cheapest = PlayerPrefs.GetInt("cheapest");

        newhat = false;
        hatunlock = PlayerPrefs.GetString("hatunlock");
        // These slices need the saved string to be at least 35 characters long; a shorter string
        // makes Substring throw.
        turtleunlock = hatunlock.Substring(0, 4);
        tutorialunlock = hatunlock.Substring(4, 1);
        casualtyunlock = hatunlock.Substring(5, 2);
        goldunlock = hatunlock.Substring(7, 4);
        pruneunlock = hatunlock.Substring(11, 2);
        princessunlock = hatunlock.Substring(13, 1);
        heightunlock = hatunlock.Substring(14, 4);
        donorunlock = hatunlock.Substring(18, 1);
        eggunlock = hatunlock.Substring(19, 2);
        dayunlock = hatunlock.Substring(21, 4);
        turkeyunlock = hatunlock.Substring(25, 2);
        buttonunlock = hatunlock.Substring(27, 1);
        upgradeunlock = hatunlock.Substring(28, 4);
        shipunlock = hatunlock.Substring(32, 1);
        mushroomunlock = hatunlock.Substring(33, 2);

        hatselect = PlayerPrefs.GetString("hatselect");
        hatselecttotal = 0;
        turtleselect = hatselect.Substring(0, 4);
        tutorialselect = hatselect.Substring(4, 1);
        casualtyselect = hatselect.Substring(5, 2);
        goldselect = hatselect.Substring(7, 4);
        pruneselect = hatselect.Substring(11, 2);
        princessselect = hatselect.Substring(13, 1);
        heightselect = hatselect.Substring(14, 4);
        donorselect = hatselect.Substring(18, 1);
        eggselect = hatselect.Substring(19, 2);
        dayselect = hatselect.Substring(21, 4);
        turkeyselect = hatselect.Substring(25, 2);
        buttonselect = hatselect.Substring(27, 1);
        upgradeselect = hatselect.Substring(28, 4);
        shipselect = hatselect.Substring(32, 1);
        mushroomselect = hatselect.Substring(33, 2);
        // Counts the selected hats first so that selectedhats can be sized exactly before it is
        // filled in the loop below.
        for(int i = 0; i < hatselect.Length; i++){
            if(hatselect[i] == '1'){
                hatselecttotal++;
            }
        }

        selectedhats = new Sprite[hatselecttotal];
        int j = 0;
        for(int i = 0; i < hatselect.Length; i++){
            if(hatselect[i] == '1'){
                selectedhats[j] = allhats[i];
                j++;
            }
        }

        // Each threshold loop finds the first price above the saved total and exits by setting i
        // to the maximum. For example, with totalturtles 600 it skips 75 and 500 and stops at
        // 1750, giving turtlenext 1750 and turtleindex 2. A total at or past every price leaves
        // next at 0.
        totalturtles = PlayerPrefs.GetInt("totalturtles");
        turtlemax = 4;
        turtlehatprices = new int[turtlemax];
        turtlehatprices[0] = 75;
        turtlehatprices[1] = 500;
        turtlehatprices[2] = 1750;
        turtlehatprices[3] = 5000;
        turtlenext = 0;
        for(int i = 0; i < turtlemax; i++){
            if(totalturtles < turtlehatprices[i]){
                turtlenext = turtlehatprices[i];
                turtleindex = i;
                i = turtlemax;
            }
        }

        totalcasualties = PlayerPrefs.GetInt("totalcasualties");
        casualtymax = 2;
        casualtyhatprices = new int[casualtymax];
        casualtyhatprices[0] = 50;
        casualtyhatprices[1] = 500;
        casualtynext = 0;
        for(int i = 0; i < casualtymax; i++){
            if(totalcasualties < casualtyhatprices[i]){
                casualtynext = casualtyhatprices[i];
                casualtyindex = i;
                i = casualtymax;
            }
        }

        totalloot = PlayerPrefs.GetInt("totalloot");
        goldmax = 4;
        goldhatprices = new int[goldmax];
        goldhatprices[0] = 500;
        goldhatprices[1] = 5000;
        goldhatprices[2] = 25000;
        goldhatprices[3] = 100000;
        goldnext = 0;
        for(int i = 0; i < goldmax; i++){
            if(totalloot < goldhatprices[i]){
                goldnext = goldhatprices[i];
                goldindex = i;
                i = goldmax;
            }
        }

        totalprunes = PlayerPrefs.GetInt("totalprunes");
        prunemax = 2;
        prunehatprices = new int[prunemax];
        prunehatprices[0] = 20;
        prunehatprices[1] = 125;
        prunenext = 0;
        for(int i = 0; i < prunemax; i++){
            if(totalprunes < prunehatprices[i]){
                prunenext = prunehatprices[i];
                pruneindex = i;
                i = prunemax;
            }
        }

        totalheight = PlayerPrefs.GetFloat("totalheight");
        heightmax = 4;
        heighthatprices = new float[heightmax];
        heighthatprices[0] = 1000;
        heighthatprices[1] = 12500;
        heighthatprices[2] = 62500;
        heighthatprices[3] = 150000;
        heightnext = 0;
        for(int i = 0; i < heightmax; i++){
            if(totalheight < heighthatprices[i]){
                heightnext = heighthatprices[i];
                heightindex = i;
                i = heightmax;
            }
        }

        totaleggs = PlayerPrefs.GetInt("totaleggs");
        eggmax = 2;
        egghatprices = new int[eggmax];
        egghatprices[0] = 15;
        egghatprices[1] = 100;
        eggnext = 0;
        for(int i = 0; i < eggmax; i++){
            if(totaleggs < egghatprices[i]){
                eggnext = egghatprices[i];
                eggindex = i;
                i = eggmax;
            }
        }

        // The day track compares against daycount, the number of days already completed. With 0
        // days, daynext becomes 1, so finishing the first day unlocks the first hat.
        daymax = 4;
        dayhatprices = new int[daymax];
        dayhatprices[0] = 1;
        dayhatprices[1] = 10;
        dayhatprices[2] = 25;
        dayhatprices[3] = 75;
        daynext = 0;
        for(int i = 0; i < daymax; i++){
            if(daycount < dayhatprices[i]){
                daynext = dayhatprices[i];
                dayindex = i;
                i = daymax;
            }
        }

        totalturkeys = PlayerPrefs.GetInt("totalturkeys");
        turkeymax = 2;
        turkeyhatprices = new int[turkeymax];
        turkeyhatprices[0] = 10;
        turkeyhatprices[1] = 75;
        turkeynext = 0;
        for(int i = 0; i < turkeymax; i++){
            if(totalturkeys < turkeyhatprices[i]){
                turkeynext = turkeyhatprices[i];
                turkeyindex = i;
                i = turkeymax;
            }
        }

        totalmushrooms = PlayerPrefs.GetInt("totalmushrooms");
        mushroommax = 2;
        mushroomhatprices = new int[mushroommax];
        mushroomhatprices[0] = 5;
        mushroomhatprices[1] = 50;
        mushroomnext = 0;
        for(int i = 0; i < mushroommax; i++){
            if(totalmushrooms < mushroomhatprices[i]){
                mushroomnext = mushroomhatprices[i];
                mushroomindex = i;
                i = mushroommax;
            }
        }

        // Past level 4, the princess is marked as shown so UpdateTurtleHeight never starts a visit
        // and princessheights is never read beyond index 4.
        princesslevel = PlayerPrefs.GetInt("princesslevel");
        if(princesslevel > 4){
            showedprincess = true;
        }else{
            showedprincess = false;
        }

        princessheights = new float[5];
        princessheights[0] = 200f;
        princessheights[1] = 400f;
        princessheights[2] = 600f;
        princessheights[3] = 800f;
        princessheights[4] = 1000f;

        xfireworks = new float[4];
        xfireworks[0] = -2f;
        xfireworks[1] = -1f;
        xfireworks[2] = 1f;
        xfireworks[3] = 2f;
        yfireworks = new float[4];
        yfireworks[0] = -4f;
        yfireworks[1] = -2f;
        yfireworks[2] = 2f;
        yfireworks[3] = 4f;

        pooping = false;
        // Level 0 falls back to the first prefab; poop turtles cannot appear at level 0 because
        // pruneprob is then 0.
        if(prunelevel > 0){
            poopturtle = poopturtles[prunelevel - 1];
        }else{
            poopturtle = poopturtles[0];
        }

        // One name per line of the text asset, stored in upper case.
        turtlenames = new List<string>(textfile.text.Split ('\n'));
        for (int i = 0; i < turtlenames.Count; i++) {
            turtlenames[i] = turtlenames[i].ToUpper();
        }

        bombdeaths = new string[5];
        bombdeaths[0] = " was eviscerated";
        bombdeaths[1] = " was obliterated";
        bombdeaths[2] = " is no more";
        bombdeaths[3] = " was roasted";
        bombdeaths[4] = " was posterized";
        
        spikedeaths = new string[5];
        spikedeaths[0] = " was impaled";
        spikedeaths[1] = " was smushed";
        spikedeaths[2] = " was tenderized";
        spikedeaths[3] = " hates acupuncture";
        spikedeaths[4] = " was spliced";

        falldeaths = new string[5];
        falldeaths[0] = " fell to its death";
        falldeaths[1] = " thought it could fly";
        falldeaths[2] = " sucks at skydiving";
        falldeaths[3] = " needs a parachute";
        falldeaths[4] = " became an asteroid";

        poopdeaths = new string[5];
        poopdeaths[0] = " let out a fat one";
        poopdeaths[1] = " feels very relieved";
        poopdeaths[2] = " let it all out";
        poopdeaths[3] = " emptied its bowels";
        poopdeaths[4] = " feels lighter now";

        zdifferential = 5;
        finished = false;
        good = true;
        plane = false;
        endround = false;

        shipboosting = false;

        coinvalue = 5;

        bigturtles = false;
        infiniteturtles = false;

        pooptime = 0;
        bigtime = 0f;
        infinitetime = 0f;
        alreadybig = false;
        alreadyinfinite = false;

        // For example, goldlevel 2 gives goldprob 11, and prunelevel 3 gives pruneprob 1.55. A
        // level of 0 leaves that pickup out of GetGood.
        goldprob = 5 + 3 * goldlevel;
        if(prunelevel > 0){
            pruneprob = 1.25f + 0.1f * prunelevel;
        }else{
            pruneprob = 0f;
        }
        if(egglevel > 0){
            eggprob = 1.25f + 0.1f * egglevel;
        }else{
            eggprob = 0f;
        }
        if(turkeylevel > 0){
            turkeyprob = 1.25f + 0.1f * turkeylevel;
        }else{
            turkeyprob = 0f;
        }
        if(mushroomlevel > 0){
            mushroomprob = 1.25f + 0.1f * mushroomlevel;
        }else{
            mushroomprob = 0f;
        }

        turtleheight = 0f;
        goldcount = 0;
        casualtiescount = 0;

        // Both last heights start at the portals' current heights, so the first lane waits until
        // each portal has actually risen.
        badportalheight = (int)badportal.transform.position.y;
        badlastheight = (int)badportal.transform.position.y;
        // The bad counter starts at 1 to 4, while the int range for good always yields 1.
        badspawncounter = Random.Range(1, 5);

        goodportalheight = (int)goodportal.transform.position.y;
        goodlastheight = (int)goodportal.transform.position.y;
        goodspawncounter = Random.Range(1, 2);

        turtlelabel = turtledisplay.GetComponent<UILabel>();
        heightlabel = heightdisplay.GetComponent<UILabel>();
        goldlabel = golddisplay.GetComponent<UILabel>();
        deathlabel = deathdisplay.GetComponent<UILabel>();
        daycountlabel = daycountdisplay.GetComponent<UILabel>();

        daycountlabel.text = "Day " + (daycount + 1).ToString();
        turtlelabel.text = turtlecount.ToString();
        heightlabel.text = turtleheight.ToString("F1") + "m";
        goldlabel.text = "$" + goldcount.ToString();

        multipliers = new float[3];
        // For example, turtlelevel 0 gives a height multiplier of 0.5, goldlevel 3 gives 1.6, and
        // tomblevel 2 gives 1.2.
        multipliers[0] = 0.5f + 0.2f * turtlelevel;
        multipliers[1] = 1.0f + 0.2f * goldlevel;
        multipliers[2] = 1.0f + 0.1f * tomblevel;

        created = null;

        StartCoroutine(DisplayDayCount());
	}

    void Update(){

        // Forces a full garbage collection every 30th frame.
        if(Time.frameCount % 30 == 0){
          System.GC.Collect();
        }

		// start is set by the day intro or a ship boost. finished is set when the round ends and
		// during a princess visit, which freezes spawning and tapping.
		if(start && !finished){

            badportalheight = (int)badportal.transform.position.y;
            // For example, with badlastheight 8 and badspawncounter 4, the first frame in which
            // the portal's truncated y reaches 12 spawns a lane, and that height becomes the new
            // baseline.
            if(badportalheight - badlastheight >= badspawncounter){
                SpawnBadLane();
                badlastheight = badportalheight;
            }

            goodportalheight = (int)goodportal.transform.position.y;
            if(goodportalheight - goodlastheight >= goodspawncounter && good){
                SpawnGoodLane();
                goodlastheight = goodportalheight;
            }

            if(!pooping){
                // A zero-direction raycast at the tap point hits only colliders under the finger
                // on the deathmask layers; any hit means the tap landed on one of them, so no
                // turtle spawns.
                if(Input.GetMouseButtonDown(0)){ 
                    RaycastHit2D buttons = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, float.PositiveInfinity, deathmask);
                    if(buttons.collider == null){
                        // A stored poop charge is spent before a normal turtle, and a normal
                        // turtle needs a turtle left or the egg effect active.
                        if(pooptime > 0){
                            SpawnPoopTurtle();
                        }else if(turtlecount > 0 || infiniteturtles){
                            SpawnTurtle();
                        }
                    }
                }
			}

			// Running out of turtles ends the round with type 0, which waits a little longer
			// before the camera falls.
			if(turtlecount <= 0 && !infiniteturtles){
				finished = true;
				StartEndRound(0);
			}

			CheckFloor();
		}

        // Runs even after the round ends, so the name keeps tracking the last turtle.
        if(created != null){
            NameFollow(created);
        }
	}

	/// <summary>
	/// Places the name text up and to the left of the target and slightly nearer the camera.
	/// </summary>
	void NameFollow(GameObject target){
		Vector3 result = target.transform.position;
		result.x -= 0.5f;
		result.y += 1.25f;
		result.z += -0.5f;
		whitenametext.transform.position = result;
	}

	void CheckFloor(){
        if(!pooping){
    		// Ends the round when the tower height is below three times the world y 6.5 units
    		// under the camera. For example, with the camera at y 20 the limit is 40.5 m, so a
    		// tower at 40 m ends the round with type 1.
    		if(turtleheight < (transform.position.y - 6.5f) * 3f){
    			finished = true;

                StartEndRound(1);
    		}
        }
	}

    /// <summary>
    /// Creates 500 inactive turtles off-screen at (10, 10). The first is upright, and each of the
    /// rest is flipped 180 degrees on a coin toss, since the int range 0 to 2 yields 0 or 1.
    /// </summary>
    void EstablishTurtlePool(){
        GameObject temp = (GameObject)GameObject.Instantiate(green, new Vector3(10f, 10f, 1f), Quaternion.identity);
        temp.SetActive(false);
        turtlepool[0] = temp;
        for(int i = 1; i < turtlepool.Length; i++){
            Quaternion down = Quaternion.identity;
            down.eulerAngles = new Vector3(0f, 0f, 180f);

            if(Random.Range(0, 2) < 1){
                temp = (GameObject)GameObject.Instantiate(green, new Vector3(10f, 10f, 1f), down);
            }else{
                temp = (GameObject)GameObject.Instantiate(green, new Vector3(10f, 10f, 1f), Quaternion.identity);
            }
            temp.SetActive(false);
            turtlepool[i] = temp;
        }
    }

    /// <summary>
    /// Entries are handed out in order and never given back. After all 500 are used, each call
    /// creates a fresh upright turtle instead.
    /// </summary>
    GameObject GetTurtlePool(){
        tpindex++;
        if(tpindex <= turtlepool.Length){
            turtlepool[tpindex - 1].SetActive(true);
            return turtlepool[tpindex - 1];
        }else{ return (GameObject)GameObject.Instantiate(green, new Vector3(10f, 10f, 1f), Quaternion.identity); }
    }

    /// <summary>
    /// The int range excludes Count, so every line of the names list can be picked.
    /// </summary>
    string GetName(){
        return turtlenames[Random.Range(0, turtlenames.Count)];
    }

	/// <summary>
	/// Writes the name into both text meshes and pops the white one in from zero scale over a
	/// quarter second.
	/// </summary>
	string GenerateName(){
        string s = GetName();

        TextMesh whitemesh = whitenametext.GetComponent<TextMesh>();
        whitemesh.text = s;
        TextMesh blackmesh = blacknametext.GetComponent<TextMesh>();
        blackmesh.text = s;

        whitenametext.transform.localScale = new Vector3(0f, 0f, 0f);
        LeanTween.scale(whitenametext, new Vector3(0.05f, 0.05f, 1f), 0.25f);

        return s;
	}

    void SpawnTurtle(){
        string tname = GenerateName();
        // Converts the tap to world space and clamps x. Big turtles get one unit less room; with
        // spawnedge 2.25, the clamp is 2.25 for normal turtles and 1.25 for big ones.
        Vector3 temp = camera.ScreenToWorldPoint(Input.mousePosition);
        if(bigturtles){
            float bigedge = spawnedge - 1;
            if(temp.x < -1 * bigedge){
                temp.x = -1 * bigedge;
            }else if(temp.x > bigedge){
                temp.x = bigedge;
            }
        }else{
            if(temp.x < -1 * spawnedge){
                temp.x = -1 * spawnedge;
            }else if(temp.x > spawnedge){
                temp.x = spawnedge;
            }
        }

        Quaternion rotate = Quaternion.identity;
        // The int overload returns 0 or 1. A 0 tilts the turtle within 30 degrees of upright; a 1
        // tilts it within 30 degrees of upside down.
        float rand = Random.Range(0, 2);
        if(rand < 1){
            rotate.eulerAngles = new Vector3(0f, 0f, Random.Range(-30f, 30f));
        }else{
            rotate.eulerAngles = new Vector3(0f, 0f, Random.Range(150f, 210f));
        }
        
        created = GetTurtlePool();
        created.transform.position = new Vector3(temp.x, transform.position.y + spawnoffset, zdifferential);
        created.transform.rotation = rotate;
        created.GetComponent<Turtle>().turtlename = tname;
        zdifferential--;
        if(zdifferential <= 0){
            zdifferential = 5;
        }
            
        // Big turtles move to layer 14 and grow 1.75 times in x and y.
        if(bigturtles){
            created.layer = 14;
            Vector3 ts = created.transform.localScale;
            created.transform.localScale = new Vector3(ts.x * 1.75f, ts.y * 1.75f, ts.z);
        }

        // With the egg effect active, the count changes by 0, which still refreshes the label, and
        // the turtle turns rainbow; otherwise one turtle is used up.
        if(infiniteturtles){
            ChangeTurtleCount(0);
            created.GetComponent<Turtle>().ChangeToRainbow();
        }else{ ChangeTurtleCount(-1); }

	}

	void SpawnBadLane(){
        // Resets the gap to 8 or 9 units; the Get methods then add more for wider lanes, so big
        // bombs give a gap of 11 or 12.
        badspawncounter = Random.Range(8, 10);
        Vector3 spot = badportal.transform.position;
        spot.y = (int)spot.y;
        spot.z = 6f;
        GameObject lane = null;

        // Levels 0 to 4 use the height-banded table, and any higher level uses the marathon table.
        if(princesslevel < 5){
            lane = GetBad();
        }else if(princesslevel > 4){
            lane = GetBadMarathon();
        }

        // A null lane, or a round that has stopped, spawns nothing.
        if(lane != null && start){
            GameObject.Instantiate(lane, spot, Quaternion.identity);
        }
	}

    /// <summary>
    /// Rolls 0 to 99 once. Each 195 m band first spawns a death plane when the roll is under a set
    /// chance, then picks a lane from the same roll. For example, at 300 m a roll of 20 spawns a
    /// plane and returns two-wide winged bombs. From 975 m up, no lane comes from this table.
    /// </summary>
    GameObject GetBad(){
        int bad = Random.Range(0, 100);
        if(turtleheight < 195f){
            if(bad < 25){ SpawnDeathPlane(); }
            if(bad < 35){
                return GetWingedBombs1x();
            }else if(bad < 45){
                return GetWingedBombs2x();
            }else if(bad < 70){
                return GetFloatingSpikes1x();
            }else if(bad < 90){
                return GetBigBombs();
            }else{
                return GetBoosts1x();
            }
        }else if(turtleheight < 390f){
            if(bad < 30){ SpawnDeathPlane(); }
            if(bad < 15){
                return GetWingedBombs1x();
            }else if(bad < 45){
                return GetWingedBombs2x();
            }else if(bad < 50){
                return GetWingedBombs3x();
            }else if(bad < 70){
                return GetFloatingSpikes1x();
            }else if(bad < 85){
                return GetBigBombs();
            }else{
                return GetBoosts1x();
            }
        }else if(turtleheight < 585f){
            if(bad < 35){ SpawnDeathPlane(); }
            if(bad < 10){
                return GetWingedBombs2x();
            }else if(bad < 30){
                return GetWingedBombs3x();
            }else if(bad < 40){
                return GetFloatingSpikes1x();
            }else if(bad < 60){
                return GetFloatingSpikes2x();
            }else if(bad < 75){
                return GetBigBombs();
            }else if(bad < 90){
                return GetBoosts1x();
            }else{
                return GetBoosts2x();
            }
        }else if(turtleheight < 780f){
            if(bad < 40){ SpawnDeathPlane(); }
            if(bad < 5){
                return GetWingedBombs2x();
            }else if(bad < 35){
                return GetWingedBombs3x();
            }else if(bad < 40){
                return GetFloatingSpikes1x();
            }else if(bad < 60){
                return GetFloatingSpikes2x();
            }else if(bad < 75){
                return GetBigBombs();
            }else if(bad < 85){
                return GetBoosts1x();
            }else{
                return GetBoosts2x();
            }
        }else if(turtleheight < 975f){
            if(bad < 45){ SpawnDeathPlane(); }
            if(bad < 5){
                return GetWingedBombs2x();
            }else if(bad < 30){
                return GetWingedBombs3x();
            }else if(bad < 55){
                return GetFloatingSpikes2x();
            }else if(bad < 75){
                return GetBigBombs();
            }else if(bad < 80){
                return GetBoosts1x();
            }
            else{
                return GetBoosts2x();
            }
        }else{
            return null;
        }
    }

    /// <summary>
    /// Uses the same height bands for the death plane chance, but picks from one fixed lane table
    /// at any height.
    /// </summary>
    GameObject GetBadMarathon(){
        int bad = Random.Range(0, 100);

        if(turtleheight < 195f){
            if(bad < 25){ SpawnDeathPlane(); }
        }else if(turtleheight < 390f){
            if(bad < 30){ SpawnDeathPlane(); }
        }else if(turtleheight < 585f){
            if(bad < 35){ SpawnDeathPlane(); }
        }else if(turtleheight < 780f){
            if(bad < 40){ SpawnDeathPlane(); }
        }else if(turtleheight < 975f){
            if(bad < 45){ SpawnDeathPlane(); }
        }
        if(bad < 5){
            return GetWingedBombs1x();
        }else if(bad < 15){
            return GetWingedBombs2x();
        }else if(bad < 30){
            return GetWingedBombs3x();
        }else if(bad < 40){
            return GetFloatingSpikes1x();
        }else if(bad < 55){
            return GetFloatingSpikes2x();
        }else if(bad < 75){
            return GetBigBombs();
        }else if(bad < 90){
            return GetBoosts1x();
        }else{
            return GetBoosts2x();
        }
    }

    /// <summary>
    /// The 0 to 11 range needs at least 11 prefabs in each winged-bomb array.
    /// </summary>
    GameObject GetWingedBombs1x(){
        if(ipad){
            return wingedbombs1xpad[Random.Range(0, 11)];
        }else if(phonefive){
            return wingedbombs1xfive[Random.Range(0, 11)];
        }else{ return wingedbombs1x[Random.Range(0, 11)]; }
    }

    /// <summary>
    /// The ipad branch adds 2 to the gap and the others add 1 before returning a lane.
    /// </summary>
    GameObject GetWingedBombs2x(){
        if(ipad){
            badspawncounter += 2;
            return wingedbombs2xpad[Random.Range(0, 11)];
        }else{
            badspawncounter += 1;
            if(phonefive){
                return wingedbombs2xfive[Random.Range(0, 11)];
            }else{ return wingedbombs2x[Random.Range(0, 11)]; }
        }
    }

    GameObject GetWingedBombs3x(){
        badspawncounter += 3;
        if(ipad){
            return wingedbombs3xpad[Random.Range(0, 11)];
        }else if(phonefive){
            return wingedbombs3xfive[Random.Range(0, 11)];
        }else{ return wingedbombs3x[Random.Range(0, 11)]; }
    }

    GameObject GetFloatingSpikes1x(){
        if(ipad){
            return floatingspikes1xpad[Random.Range(0, 3)];
        }else if(phonefive){
            return floatingspikes1xfive[Random.Range(0, 3)];
        }else{ return floatingspikes1x[Random.Range(0, 3)]; }
    }

    /// <summary>
    /// The ipad array is read with range 0 to 3, while the other two arrays are read with range 0
    /// to 4.
    /// </summary>
    GameObject GetFloatingSpikes2x(){
        badspawncounter += 1;
        if(ipad){
            return floatingspikes2xpad[Random.Range(0, 3)];
        }else if(phonefive){
            return floatingspikes2xfive[Random.Range(0, 4)];
        }else{ return floatingspikes2x[Random.Range(0, 4)]; }
    }

    GameObject GetBigBombs(){
        badspawncounter += 3;
        if(ipad){
            return bigbombspad[Random.Range(0, 2)];
        }else if(phonefive){
            return bigbombsfive[Random.Range (0, 2)];
        }else{ return bigbombs[Random.Range(0, 2)]; }
    }

    GameObject GetBoosts1x(){
        badspawncounter += 3;
        if(ipad){
            return boosts1xpad[Random.Range(0, 2)];
        }else if(phonefive){
            return boosts1xfive[Random.Range(0, 2)];
        }else{ return boosts1x[Random.Range(0, 2)]; }
    }

    GameObject GetBoosts2x(){
        badspawncounter += 4;
        if(ipad){
            return boosts2xpad[Random.Range(0, 4)];
        }else if(phonefive){
            return boosts2xfive[Random.Range(0, 4)];
        }else{ return boosts2x[Random.Range(0, 4)]; }
    }

    /// <summary>
    /// No plane spawns during a ship boost. Otherwise a plane appears 1 to 3 units above the camera
    /// centre, but only when the latest turtle is no more than 1 unit below that centre. It starts
    /// on the side opposite the turtle: a turtle at positive x gets the left plane at x -4.
    /// </summary>
    void SpawnDeathPlane(){
        if(shipboosting){ return; }

        GameObject deathplane;

        float cameraheight = transform.position.y;
        Vector3 target = created.transform.position;
        if(target.y >= (cameraheight - 1f)){
            float heightpos = Random.Range(cameraheight + 1f, cameraheight + 3f);

            if(target.x > 0f){
                deathplane = (GameObject)GameObject.Instantiate(leftdeathplane, new Vector3(-4f, heightpos, -1f), Quaternion.identity);
            }else{
                deathplane = (GameObject)GameObject.Instantiate(rightdeathplane, new Vector3(4f, heightpos, -1f), Quaternion.identity);
            }

            deathplane.GetComponent<DeathPlane>().SetTargetTurtle(created);
        }
    }

    void SpawnGoodLane(){
        // This int range always yields 1, so a pickup roll happens every unit the good portal
        // rises.
        goodspawncounter = Random.Range(1, 2);
        if(good){
            GameObject lane = GetGood();
            if(lane != null){
                Vector3 spot = goodportal.transform.position;
                spot.y = (int)spot.y;
                spot.z = 0f;
                GameObject.Instantiate(lane, spot, Quaternion.identity);
            }
        }
    }

    GameObject GetGood(){
        // The int range gives whole numbers 0 to 99, compared against stacked chances. For
        // example, with pruneprob 1.35, goldprob 5 and the rest 0, rolls 0 and 1 give prunes,
        // rolls 2 to 6 give gold, and the rest return null. pick covers 0 to 4, so each pickup
        // array needs five entries; the gold arrays need 12.
        float rand = Random.Range(0, 100);
        int pick = Random.Range(0, 5);
        if(rand < pruneprob){
            if(ipad){
                return prunespad[pick];
            }else if(phonefive){
                return prunesfive[pick];
            }else{ return prunes[pick]; }
        }else if(rand < (pruneprob + eggprob)){
            if(ipad){
                return eggspad[pick];
            }else if(phonefive){
                return eggsfive[pick];
            }else{ return eggs[pick]; }
        }else if(rand < (pruneprob + eggprob + turkeyprob)){
            if(ipad){
                return turkeyspad[pick];
            }else if(phonefive){
                return turkeysfive[pick];
            }else{ return turkeys[pick]; }
        }else if(rand < (pruneprob + eggprob + turkeyprob + mushroomprob)){
            if(ipad){
                return mushroomspad[pick];
            }else if(phonefive){
                return mushroomsfive[pick];
            }else{ return mushrooms[pick]; }
        }else if(rand < (pruneprob + eggprob + turkeyprob + mushroomprob + goldprob)){
            if(ipad){
                return goldspad[Random.Range(0, 12)];
            }else if(phonefive){
                return goldsfive[Random.Range(0, 12)];
            }else{ return golds[Random.Range(0, 12)]; }
        }else{
            return null;
        }

    }

    /// <summary>
    /// Shows the ship when one is owned, slides the day banner in for 1.5 s and back out, then
    /// starts play. Without a ship it drops three turtles at y 10, 12 and 14, with the middle one
    /// flipped; the top one becomes created and gets a name, and start is set 1.5 s later. With a
    /// ship, the boost coroutine sets start itself.
    /// </summary>
    IEnumerator DisplayDayCount(){
        if(shiplevel > 0){
            ship.SetActive(true);
            ship.transform.position = new Vector3(0f, 5f, -2.5f);
        }

        yield return new WaitForSeconds(0.5f);

        daycountdisplay.SetActive(true);

        TweenPosition.Begin(daybackground, 0.375f, new Vector3(0f, 0f, 0f));

        yield return new WaitForSeconds(1.5f);

        TweenPosition.Begin(daybackground, 0.375f, new Vector3(0f, 600f, 0f));

        if(shiplevel == 0){
            Quaternion down = Quaternion.identity;
            down.eulerAngles = new Vector3(0f, 0f, 180f);

            GameObject.Instantiate(green, new Vector3(0f, 10f, 0f), Quaternion.identity);
            GameObject.Instantiate(green, new Vector3(0f, 12f, 0f), down);
            created = (GameObject)GameObject.Instantiate(green, new Vector3(0f, 14f, 0f), Quaternion.identity);
            created.GetComponent<Turtle>().turtlename = GenerateName();

            yield return new WaitForSeconds(1.5f);

            start = true;

        }else{
            if(shiplevel == 1){
                StartCoroutine(StartShipBoostOne());
            }else if(shiplevel == 2){
                StartCoroutine(StartShipBoostTwo());
            }else{
                StartCoroutine(StartShipBoostThree());
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Disables the ship's collider and pauses recycling while the ship and camera rise together to
    /// y 30 over 3.5 s. Afterwards it plays the stop animation and records the height as ship y *
    /// 3, or 90 m at y 30. The collider comes back and play starts, and recycling resumes 3.5 s
    /// later.
    /// </summary>
    IEnumerator StartShipBoostOne(){
        ship.collider2D.enabled = false;

        shipboosting = true;

        recycle.SetActive(false);

        LeanTween.moveY(ship, 30f, 3.5f).setEase(LeanTweenType.linear);
        LeanTween.moveY(gameObject, 30f, 3.5f).setEase(LeanTweenType.linear);
        StartCoroutine(ShipBoostTurtlesOne());
        yield return new WaitForSeconds(3.5f);

        shipboosting = false;

        ship.animation.Play("ship_stop");
        yield return new WaitForSeconds(0.5f);
        UpdateTurtleHeight(ship.transform.position.y * 3);
        ship.collider2D.enabled = true;
        start = true;

        yield return new WaitForSeconds(3.5f);
        
        recycle.SetActive(true);
    }

    /// <summary>
    /// Drops one rainbow pool turtle 3 units under the ship, then restarts itself after 0.1 s while
    /// the boost lasts. The turtle placed after the boost ends becomes created.
    /// </summary>
    IEnumerator ShipBoostTurtlesOne(){
        Vector3 shipposition = ship.transform.position;
        shipposition.y -= 3f;
        shipposition.z = 0f;

        GameObject temp = GetTurtlePool();
        temp.transform.position = shipposition;
        temp.GetComponent<Turtle>().ChangeToRainbow();

        if(shipboosting){
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(ShipBoostTurtlesOne());
        }else{ created = temp; }
    }

    /// <summary>
    /// Same flow as level one, but rising to y 60 over 4.5 s, which records 180 m.
    /// </summary>
    IEnumerator StartShipBoostTwo(){
        ship.collider2D.enabled = false;

        shipboosting = true;

        recycle.SetActive(false);

        LeanTween.moveY(ship, 60f, 4.5f).setEase(LeanTweenType.linear);
        LeanTween.moveY(gameObject, 60f, 4.5f).setEase(LeanTweenType.linear);
        StartCoroutine(ShipBoostTurtlesTwo());
        yield return new WaitForSeconds(4.5f);

        shipboosting = false;

        ship.animation.Play("ship_stop");
        yield return new WaitForSeconds(0.5f);
        UpdateTurtleHeight(ship.transform.position.y * 3);
        ship.collider2D.enabled = true;
        start = true;

        yield return new WaitForSeconds(3.5f);
        
        recycle.SetActive(true);
    }

    /// <summary>
    /// Places two rainbow turtles per step, 4.5 and 3 units under the ship, every 0.1125 s.
    /// </summary>
    IEnumerator ShipBoostTurtlesTwo(){
        Vector3 shipposition = ship.transform.position;
        shipposition.y -= 4.5f;
        shipposition.z = 0f;
        GameObject temp = GetTurtlePool();
        temp.transform.position = shipposition;
        temp.GetComponent<Turtle>().ChangeToRainbow();

        shipposition.y += 1.5f;
        shipposition.z = 0f;
        temp = GetTurtlePool();
        temp.transform.position = shipposition;
        temp.GetComponent<Turtle>().ChangeToRainbow();

        if(shipboosting){
            yield return new WaitForSeconds(0.1125f);
            StartCoroutine(ShipBoostTurtlesTwo());
        }else{ created = temp; }
    }

    /// <summary>
    /// Same flow as level one, but rising to y 90 over 5.5 s, which records 270 m.
    /// </summary>
    IEnumerator StartShipBoostThree(){
        ship.collider2D.enabled = false;

        shipboosting = true;

        recycle.SetActive(false);

        LeanTween.moveY(ship, 90f, 5.5f).setEase(LeanTweenType.linear);
        LeanTween.moveY(gameObject, 90f, 5.5f).setEase(LeanTweenType.linear);
        StartCoroutine(ShipBoostTurtlesThree());
        yield return new WaitForSeconds(5.5f);

        shipboosting = false;

        ship.animation.Play("ship_stop");
        yield return new WaitForSeconds(0.5f);
        UpdateTurtleHeight(ship.transform.position.y * 3);
        ship.collider2D.enabled = true;
        start = true;

        yield return new WaitForSeconds(3.5f);
        
        recycle.SetActive(true);
    }

    /// <summary>
    /// Places three rainbow turtles per step, 6, 4.5 and 3 units under the ship, every 0.125 s. The
    /// last one placed after the boost ends becomes created.
    /// </summary>
    IEnumerator ShipBoostTurtlesThree(){
        Vector3 shipposition = ship.transform.position;
        shipposition.y -= 6f;
        shipposition.z = 0f;
        GameObject temp = GetTurtlePool();
        temp.transform.position = shipposition;
        temp.GetComponent<Turtle>().ChangeToRainbow();

        shipposition.y += 1.5f;
        shipposition.z = 0f;
        temp = GetTurtlePool();
        temp.transform.position = shipposition;
        temp.GetComponent<Turtle>().ChangeToRainbow();

        shipposition.y += 1.5f;
        shipposition.z = 0f;
        temp = GetTurtlePool();
        temp.transform.position = shipposition;
        temp.GetComponent<Turtle>().ChangeToRainbow();

        if(shipboosting){
            yield return new WaitForSeconds(0.125f);
            StartCoroutine(ShipBoostTurtlesThree());
        }else{ created = temp; }
    }
    
    /// <summary>
    /// A turtle above the ceiling object raises the camera 1.75 units, or 2.75 with big turtles, on
    /// each call.
    /// </summary>
    public void CheckCeiling(GameObject turtle){
        if(turtle.transform.position.y > ceiling.transform.position.y){
            Vector3 result = transform.position;
            if(bigturtles){
                result.y += 2.75f;
            }else{ result.y += 1.75f; }
            transform.position = result;
        }
    }

    public void DisplayRecentDeath(int type, string name){
        // Stopping by name only affects a coroutine started by name, which is why EndDeathDisplay
        // is started with a string below; a new death restarts the 3 s timer.
        StopCoroutine("EndDeathDisplay");

        // Types 0 and 1 share the bomb messages. Any other type keeps the old text but still
        // replays the pop.
        if(type == 0 || type == 1){
            deathlabel.text = name + bombdeaths[Random.Range(0, 5)];
        }else if(type == 2){
            deathlabel.text = name + spikedeaths[Random.Range(0, 5)];
        }else if(type == 3){
            deathlabel.text = name + falldeaths[Random.Range(0, 5)];
        }else if(type == 4){
            deathlabel.text = name + poopdeaths[Random.Range(0, 5)];
        }

        deathdisplay.transform.localScale = new Vector3(0f, 0f, 0f);
        TweenScale.Begin(deathdisplay, 0.5f, new Vector3(1f, 1f, 1f));

        StartCoroutine("EndDeathDisplay");
    }

    IEnumerator EndDeathDisplay(){
        yield return new WaitForSeconds(3f);
        TweenScale.Begin(deathdisplay, 0.5f, new Vector3(0f, 0f, 0f));
    }

    public void ChangeCasualtiesCount(int change){
        casualtiescount += change;

        totalcasualties += change;
        // Each unlock check replaces one character in the track's segments. With casualtyindex 1,
        // the unlock segment "10" becomes "12" and the select segment gets '1' at the same spot.
        // The index then moves on, and next drops to 0 after the last price. One call can pass at
        // most one threshold.
        if(totalcasualties >= casualtynext && casualtynext != 0){
            StartCoroutine(HatInOut());
            casualtyunlock = casualtyunlock.Substring(0, casualtyindex) + "2" + casualtyunlock.Substring(casualtyindex + 1);
            casualtyselect = casualtyselect.Substring(0, casualtyindex) + "1" + casualtyselect.Substring(casualtyindex + 1);
            casualtyindex++;
            if(casualtyindex <= casualtymax - 1){
                casualtynext = casualtyhatprices[casualtyindex];
            }else{
                casualtynext = 0;
            }
        }
    }

    public void ChangeGoldCount(){
        // Each coin adds a fixed 5, and the label pulses to 1.15 scale; DisplayDelay(3) shrinks it
        // back.
        goldcount += coinvalue;
        goldlabel.text = "$" + goldcount.ToString();
        TweenScale.Begin(golddisplay, 0.2f, new Vector3(1.15f, 1.15f, 0f));
        StartCoroutine(DisplayDelay(3));
    }

    public void ChangeTurtleCount(int change){
        turtlecount += change;
        turtlelabel.text = turtlecount.ToString();
        TweenScale.Begin(tcskull, 0.2f, new Vector3(1.15f, 1.15f, 0f));
        StartCoroutine(DisplayDelay(1));
    }

	/// <summary>
	/// Height only ever rises here. Every call, whatever the height, also counts one turtle toward
	/// the turtle hat track.
	/// </summary>
	public void UpdateTurtleHeight(float last){
        if(last > turtleheight){
            turtleheight = last;
            heightlabel.text = turtleheight.ToString("F1") + "m";
            TweenScale.Begin(heightdisplay, 0.2f, new Vector3(1.15f, 1.15f, 0f));
            StartCoroutine(DisplayDelay(2));
        }

        // The visit starts once the height reaches the threshold for the current princess level.
        // showedprincess stops repeat triggers until the visit resets it.
        if(!showedprincess && !endround && turtleheight >= princessheights[princesslevel]){
            StartCoroutine(ShowPrincess());
        }

        totalturtles++;
        if(totalturtles >= turtlenext && turtlenext != 0){
            StartCoroutine(HatInOut());
            turtleunlock = turtleunlock.Substring(0, turtleindex) + "2" + turtleunlock.Substring(turtleindex + 1);
            turtleselect = turtleselect.Substring(0, turtleindex) + "1" + turtleselect.Substring(turtleindex + 1);
            turtleindex++;
            if(turtleindex <= turtlemax - 1){
                turtlenext = turtlehatprices[turtleindex];
            }else{
                turtlenext = 0;
            }
        }
    }

    /// <summary>
    /// The counterpart to UpdateTurtleHeight, which only lowers the height and leaves hat progress
    /// alone.
    /// </summary>
    public void DecreaseTurtleHeight(float update){
        if(update < turtleheight){
            turtleheight = update;
            heightlabel.text = turtleheight.ToString("F1") + "m";
            TweenScale.Begin(heightdisplay, 0.2f, new Vector3(1.15f, 1.15f, 0f));
            StartCoroutine(DisplayDelay(2));
        }
    }

    /// <summary>
    /// Hides the corner effects, shows the "???" board, and freezes spawning by setting finished.
    /// It saves the camera position so the camera can return to it afterwards.
    /// </summary>
    IEnumerator ShowPrincess(){
        EndPoopCorners();
        StartCoroutine(EndRainbowCorners());
        StartCoroutine(EndTurkeyCorners());
        EndMushroomCorners();

        StartCoroutine(PrincessInOut());
        showedprincess = true;
        finished = true;
        savedposition = transform.position;

        // Levels 0 to 3: the princess ship appears 12.5 units above the tower top, at height / 3
        // in world units, and the camera eases up to it. The ship plays its level animation, then
        // gets 2.5 more upward speed before the camera returns. The level then advances and play
        // resumes.
        if(princesslevel < 4){
            princess.SetActive(true);
            recycle.SetActive(false);
            princess.transform.position = new Vector3(0f, turtleheight / 3f + 12.5f, -1f);
            GameObject.Instantiate(princessdrops[princesslevel], new Vector3(0f, turtleheight / 3f + 12.5f, 2.5f), Quaternion.identity);

            LeanTween.moveY(gameObject, princess.transform.position.y + 1f, 2f).setEase(LeanTweenType.easeInOutSine);

            yield return new WaitForSeconds(1f);

            princess.GetComponent<ImpShip>().PlayImpLevel(princesslevel);

            yield return new WaitForSeconds(4f);

            Vector3 shipvelocity = princess.rigidbody2D.velocity;
            shipvelocity.y += 2.5f;
            princess.rigidbody2D.velocity = shipvelocity;

            yield return new WaitForSeconds(1.5f);

            StartCoroutine(ShopInOut());

            yield return new WaitForSeconds(1f);

            LeanTween.moveY(gameObject, savedposition.y, 2f).setEase(LeanTweenType.easeInOutSine);

            yield return new WaitForSeconds(2f);

            princess.SetActive(false);
            princesslevel++;
            showedprincess = false;
            finished = false;

            recycle.SetActive(true);
        }else if(princesslevel == 4){
            finalship.SetActive(true);
            finalship.transform.position = new Vector3(0f, 350f, -1f);

            LeanTween.moveY(gameObject, finalship.transform.position.y, 2.5f).setEase(LeanTweenType.easeInOutSine);

            yield return new WaitForSeconds(1.5f);

            finalship.GetComponent<FinalShip>().PlayFinalSequence();

            yield return new WaitForSeconds(7.5f);

            SavePrincessSequence();

            finalship.SetActive(false);
            princesslevel++;
            StartCoroutine(HatInOut());
            princessunlock = "2";
            princessselect = "1";

            StartCoroutine(PrincessEndRound());
        }
    }

    /// <summary>
    /// Starts the camera tracking and sends the princess downward at 7.5 units per second.
    /// </summary>
    void SavePrincessSequence(){
        StartCoroutine(CameraFollow());

        Vector3 force = new Vector3(0f, -7.5f, 0f);
        finalprincess.rigidbody2D.velocity = force;
    }

    /// <summary>
    /// Restarts itself about every 0.01 s with no end condition. While above endyposition, the
    /// camera snaps to the falling princess and each step has a 7.5 percent chance of a firework at
    /// a random offset; below it, only fireworks spawn, using the two upper y offsets. fireworks
    /// needs five entries.
    /// </summary>
    IEnumerator CameraFollow(){
        if(gameObject.transform.position.y > endyposition){
            Vector3 temp = finalprincess.transform.position;
            temp.x = 0f;
            temp.y -= 0.75f;
            temp.z = -10f;
            gameObject.transform.position = temp;

            if(Random.Range(0f, 100f) < 7.5f){
                GameObject.Instantiate(fireworks[Random.Range(0, 5)], new Vector3(xfireworks[Random.Range(0, 4)], transform.position.y + yfireworks[Random.Range(0, 4)], 7.5f), Quaternion.identity);
            }
        }else{
            if(Random.Range(0f, 100f) < 7.5f){
                GameObject.Instantiate(fireworks[Random.Range(0, 5)], new Vector3(xfireworks[Random.Range(0, 4)], transform.position.y + yfireworks[Random.Range(2, 4)], 7.5f), Quaternion.identity);
            }
        }

        yield return new WaitForSeconds(0.01f);
        StartCoroutine(CameraFollow());
    }

    /// <summary>
    /// Each unlock plays the sound and shows the board for 2.5 s; newhat later lights the
    /// exclamation on the results panel.
    /// </summary>
    IEnumerator HatInOut(){
        sound.GetComponent<SoundManager>().PlayAchievement();
        boardlabel.text = "New Hat Unlocked!";
        if(!newhat){ newhat = true; }
        TweenScale.Begin(boardbackground, 0.5f, new Vector3(1f, 1f, 1f));
        yield return new WaitForSeconds(2.5f);
        TweenScale.Begin(boardbackground, 0.5f, new Vector3(0f, 0f, 0f));
    }

    /// <summary>
    /// The hat, upgrade and princess boards share one label and background, so overlapping calls
    /// overwrite each other's text.
    /// </summary>
    IEnumerator ShopInOut(){
        sound.GetComponent<SoundManager>().PlayAchievement();
        boardlabel.text = "New Upgrade Unlocked!";
        TweenScale.Begin(boardbackground, 0.5f, new Vector3(1f, 1f, 1f));
        yield return new WaitForSeconds(2.5f);
        TweenScale.Begin(boardbackground, 0.5f, new Vector3(0f, 0f, 0f));
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator PrincessInOut(){
        boardlabel.text = "???";
        TweenScale.Begin(boardbackground, 0.5f, new Vector3(1f, 1f, 1f));
        yield return new WaitForSeconds(2.5f);
        TweenScale.Begin(boardbackground, 0.5f, new Vector3(0f, 0f, 0f));
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Finishes the 0.2 s pulse started elsewhere: 1 is the turtle skull, 2 the height and 3 the
    /// gold display.
    /// </summary>
    IEnumerator DisplayDelay(int which){
        yield return new WaitForSeconds(0.2f);

        if(which == 1){
            TweenScale.Begin(tcskull, 0.2f, new Vector3(1f, 1f, 1f));
        }else if(which == 2){
            TweenScale.Begin(heightdisplay, 0.2f, new Vector3(1f, 1f, 1f));
        }else if(which == 3){
            TweenScale.Begin(golddisplay, 0.2f, new Vector3(1f, 1f, 1f));
        }
    }

    public void StartBigTurtles(){
        // Adds 1.5 s at turkey level 1 and 0.5 s per extra level, so level 3 adds 2.5 s. Stopping
        // and restarting by name keeps a single countdown running.
        bigtime += 1.5f + 0.5f * (turkeylevel - 1);
        StopCoroutine("SetBigTurtles");
        StartCoroutine("SetBigTurtles");

        totalturkeys++;
        if(totalturkeys >= turkeynext && turkeynext != 0){
            StartCoroutine(HatInOut());
            turkeyunlock = turkeyunlock.Substring(0, turkeyindex) + "2" + turkeyunlock.Substring(turkeyindex + 1);
            turkeyselect = turkeyselect.Substring(0, turkeyindex) + "1" + turkeyselect.Substring(turkeyindex + 1);
            turkeyindex++;
            if(turkeyindex <= turkeymax - 1){
                turkeynext = turkeyhatprices[turkeyindex];
            }else{
                turkeynext = 0;
            }
        }
    }

    /// <summary>
    /// Turns the effect on only once per run, then removes one second per tick. For example, with
    /// 2.5 s it ticks to 1.5, 0.5 and -0.5, then ends after three seconds and slides the corners
    /// out.
    /// </summary>
    IEnumerator SetBigTurtles(){
        if(!alreadybig){
            alreadybig = true;
            bigturtles = true;

            StartTurkeyCorners();
        }
        yield return new WaitForSeconds(1f);
        bigtime -= 1f;
        if(bigtime <= 0f){
            alreadybig = false;
            bigturtles = false;

            StartCoroutine(EndTurkeyCorners());
        }else{
            StartCoroutine("SetBigTurtles");
        }
    }

    void StartTurkeyCorners(){
        LeanTween.moveLocal(turkeycorners[0], cornerends[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(turkeycorners[1], cornerends[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(turkeycorners[2], cornerends[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(turkeycorners[3], cornerends[3], 0.5f).setEase(LeanTweenType.easeInOutSine);
    }

    /// <summary>
    /// bigturtles is cleared again after the corners finish their half-second exit.
    /// </summary>
    IEnumerator EndTurkeyCorners(){
        LeanTween.moveLocal(turkeycorners[0], cornerstarts[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(turkeycorners[1], cornerstarts[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(turkeycorners[2], cornerstarts[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(turkeycorners[3], cornerstarts[3], 0.5f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(0.5f);

        bigturtles = false;
    }

    public void StartInfiniteTurtles(){
        // The egg counterpart of StartBigTurtles, with the same duration formula based on
        // egglevel.
        infinitetime += 1.5f + 0.5f * (egglevel - 1);
        StopCoroutine("SetInfiniteTurtles");
        StartCoroutine("SetInfiniteTurtles");

        totaleggs++;
        if(totaleggs >= eggnext && eggnext != 0){
            StartCoroutine(HatInOut());
            eggunlock = eggunlock.Substring(0, eggindex) + "2" + eggunlock.Substring(eggindex + 1);
            eggselect = eggselect.Substring(0, eggindex) + "1" + eggselect.Substring(eggindex + 1);
            eggindex++;
            if(eggindex <= eggmax - 1){
                eggnext = egghatprices[eggindex];
            }else{
                eggnext = 0;
            }
        }
    }

    /// <summary>
    /// Same countdown as SetBigTurtles; while it runs, taps spawn turtles without using up the
    /// count.
    /// </summary>
    IEnumerator SetInfiniteTurtles(){
        if(!alreadyinfinite){
            alreadyinfinite = true;
            infiniteturtles = true;

            StartRainbowCorners();
        }
        yield return new WaitForSeconds(1f);
        infinitetime -= 1f;
        if(infinitetime <= 0f){
            alreadyinfinite = false;
            infiniteturtles = false;

            StartCoroutine(EndRainbowCorners());
        }else{
            StartCoroutine("SetInfiniteTurtles");
        }
    }

    void StartRainbowCorners(){
        LeanTween.moveLocal(rainbowcorners[0], cornerends[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(rainbowcorners[1], cornerends[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(rainbowcorners[2], cornerends[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(rainbowcorners[3], cornerends[3], 0.5f).setEase(LeanTweenType.easeInOutSine);
    }

    IEnumerator EndRainbowCorners(){
        LeanTween.moveLocal(rainbowcorners[0], cornerstarts[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(rainbowcorners[1], cornerstarts[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(rainbowcorners[2], cornerstarts[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(rainbowcorners[3], cornerstarts[3], 0.5f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(0.5f);

        infiniteturtles = false;
    }

    /// <summary>
    /// Each prune adds one stored charge and slides the poop corners in; the corners go out again
    /// through EndPoopCorners.
    /// </summary>
    public void StartPoopTurtles(){
        pooptime++;
        StartPoopCorners();

        totalprunes++;
        if(totalprunes >= prunenext && prunenext != 0){
            StartCoroutine(HatInOut());
            pruneunlock = pruneunlock.Substring(0, pruneindex) + "2" + pruneunlock.Substring(pruneindex + 1);
            pruneselect = pruneselect.Substring(0, pruneindex) + "1" + pruneselect.Substring(pruneindex + 1);
            pruneindex++;
            if(pruneindex <= prunemax - 1){
                prunenext = prunehatprices[pruneindex];
            }else{
                prunenext = 0;
            }
        }
    }

    void StartPoopCorners(){
        LeanTween.moveLocal(poopcorners[0], cornerends[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(poopcorners[1], cornerends[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(poopcorners[2], cornerends[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(poopcorners[3], cornerends[3], 0.5f).setEase(LeanTweenType.easeInOutSine);
    }

    public void EndPoopCorners(){
        LeanTween.moveLocal(poopcorners[0], cornerstarts[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(poopcorners[1], cornerstarts[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(poopcorners[2], cornerstarts[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(poopcorners[3], cornerstarts[3], 0.5f).setEase(LeanTweenType.easeInOutSine);
    }

    /// <summary>
    /// Spends one charge and spawns a new instance of the poop prefab, not a pooled turtle, high
    /// above the camera at poopoffsets[prunelevel - 1]. That requires prunelevel to be at least 1.
    /// The x clamp ignores big turtles.
    /// </summary>
    void SpawnPoopTurtle(){
        pooping = true;
        pooptime--;
        string tname = GenerateName();
        Vector3 temp = camera.ScreenToWorldPoint(Input.mousePosition);
        if(temp.x < -1 * spawnedge){
            temp.x = -1 * spawnedge;
        }else if(temp.x > spawnedge){
            temp.x = spawnedge;
        }

        created = (GameObject)GameObject.Instantiate(poopturtle, new Vector3(temp.x, transform.position.y + poopoffsets[prunelevel - 1], 0f), Quaternion.identity);
        created.GetComponent<PoopTurtle>().turtlename = tname;
        ChangeTurtleCount(0);
    }

    public void AddTurtles(){
        StartCoroutine(StartMushroomCorners());

        // Adds five turtles per mushroom level, so level 2 adds 10, and uses a bigger pulse than a
        // normal count change.
        int addon = mushroomlevel * 5;
        turtlecount += addon;
        turtlelabel.text = turtlecount.ToString();

        TweenScale.Begin(tcskull, 0.2f, new Vector3(1.5f, 1.5f, 0f));
        StartCoroutine(DisplayDelay(1));

        totalmushrooms++;
        if(totalmushrooms >= mushroomnext && mushroomnext != 0){
            StartCoroutine(HatInOut());
            mushroomunlock = mushroomunlock.Substring(0, mushroomindex) + "2" + mushroomunlock.Substring(mushroomindex + 1);
            mushroomselect = mushroomselect.Substring(0, mushroomindex) + "1" + mushroomselect.Substring(mushroomindex + 1);
            mushroomindex++;
            if(mushroomindex <= mushroommax - 1){
                mushroomnext = mushroomhatprices[mushroomindex];
            }else{
                mushroomnext = 0;
            }
        }
    }

    /// <summary>
    /// Flashes the mushroom corners in and back out after 0.75 s, so no separate end call is needed
    /// for them.
    /// </summary>
    IEnumerator StartMushroomCorners(){
        LeanTween.moveLocal(mushroomcorners[0], cornerends[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(mushroomcorners[1], cornerends[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(mushroomcorners[2], cornerends[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(mushroomcorners[3], cornerends[3], 0.5f).setEase(LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(0.75f);

        EndMushroomCorners();
    }

    void EndMushroomCorners(){
        LeanTween.moveLocal(mushroomcorners[0], cornerstarts[0], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(mushroomcorners[1], cornerstarts[1], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(mushroomcorners[2], cornerstarts[2], 0.5f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.moveLocal(mushroomcorners[3], cornerstarts[3], 0.5f).setEase(LeanTweenType.easeInOutSine);        
    }

    /// <summary>
    /// Also pulls in the poop, rainbow and turkey corners so no power-up overlay stays on screen
    /// over the results.
    /// </summary>
    void StartEndRound(int type){
        StartCoroutine(EndRound(type));

        EndPoopCorners();
        StartCoroutine(EndRainbowCorners());
        StartCoroutine(EndTurkeyCorners());
    }

	/// <summary>
	/// Running out of turtles (type 0) waits 1 s; a fall waits 0.5 s. It then hides the HUD and
	/// eases the camera back to endyposition over 2.5 s plus 1 s per 1000 m, so 3 s at 500 m.
	/// </summary>
	IEnumerator EndRound(int type){
        endround = true;
        whitenametext.SetActive(false);

        if(type == 0){
            yield return new WaitForSeconds(1f);
        }else{
            yield return new WaitForSeconds(0.5f);
        }

		golddisplay.SetActive(false);
		tcskull.SetActive(false);
		heightdisplay.SetActive(false);

		LeanTween.moveY(gameObject, endyposition, 2.5f + turtleheight / 1000f).setEase(LeanTweenType.easeInOutQuad);

        if(!removeads){
            basicbanner.Show();
            basicbanneron = true;
        }

        yield return new WaitForSeconds(2.5f + turtleheight / 1000f);
        // The height and day checks below run in the same frame that RoundStats starts, so their
        // string changes are in place before the later SavePrefs call writes them.
        StartCoroutine(RoundStats(0));

        totalheight += turtleheight;
        if(totalheight >= heightnext && heightnext != 0){
            StartCoroutine(HatInOut());
            heightunlock = heightunlock.Substring(0, heightindex) + "2" + heightunlock.Substring(heightindex + 1);
            heightselect = heightselect.Substring(0, heightindex) + "1" + heightselect.Substring(heightindex + 1);
            heightindex++;
            if(heightindex <= heightmax - 1){
                heightnext = heighthatprices[heightindex];
            }else{
                heightnext = 0;
            }
        }

        // daycount + 1 is the day just played, compared with the next day threshold.
        if(daycount + 1 >= daynext && daynext != 0){
            StartCoroutine(HatInOut());
            dayunlock = dayunlock.Substring(0, dayindex) + "2" + dayunlock.Substring(dayindex + 1);
            dayselect = dayselect.Substring(0, dayindex) + "1" + dayselect.Substring(dayindex + 1);
            dayindex++;
            if(dayindex <= daymax - 1){
                daynext = dayhatprices[dayindex];
            }else{
                daynext = 0;
            }
        }
	}

    /// <summary>
    /// Story-mode ending after the final ship: no camera fall or banner; it shows the stats with
    /// the story flag and the upgrade board, then runs the same height and day checks.
    /// </summary>
    public IEnumerator PrincessEndRound(){
        endround = true;
        whitenametext.SetActive(false);

        yield return new WaitForSeconds(0.25f);
        StartCoroutine(RoundStats(1));
        StartCoroutine(ShopInOut());

        totalheight += turtleheight;
        if(totalheight >= heightnext && heightnext != 0){
            StartCoroutine(HatInOut());
            heightunlock = heightunlock.Substring(0, heightindex) + "2" + heightunlock.Substring(heightindex + 1);
            heightselect = heightselect.Substring(0, heightindex) + "1" + heightselect.Substring(heightindex + 1);
            heightindex++;
            if(heightindex <= heightmax - 1){
                heightnext = heighthatprices[heightindex];
            }else{
                heightnext = 0;
            }
        }

        if(daycount + 1 >= daynext && daynext != 0){
            StartCoroutine(HatInOut());
            dayunlock = dayunlock.Substring(0, dayindex) + "2" + dayunlock.Substring(dayindex + 1);
            dayselect = dayselect.Substring(0, dayindex) + "1" + dayselect.Substring(dayindex + 1);
            dayindex++;
            if(dayindex <= daymax - 1){
                daynext = dayhatprices[dayindex];
            }else{
                daynext = 0;
            }
        }

        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Clears every result label and hides each section, slides the panel in, then reveals height,
    /// gold and casualties 0.5 s apart before the total.
    /// </summary>
    IEnumerator RoundStats(int story){
        donedaylabel.text = "Day " + (daycount + 1);

        doneheightlabel.text = string.Empty;
        donegoldlabel.text = string.Empty;
        donecasualtieslabel.text = string.Empty;

        heighthighscorelabel.text = string.Empty;
        goldhighscorelabel.text = string.Empty;
        casualtieshighscorelabel.text = string.Empty;
        loothighscorelabel.text = string.Empty;

		doneheightsection.SetActive(false);
		donegoldsection.SetActive(false);
		donecasualtiessection.SetActive(false);
		donetotalsection.SetActive(false);
        doneshopbutton.SetActive(false);
        donenextbutton.SetActive(false);
        donestorybutton.SetActive(false);
        doneexclamation.SetActive(false);

		TweenPosition.Begin(donebackground, 0.375f, new Vector3(0f, 0f, 0f));
		yield return new WaitForSeconds(0.375f);
		doneheightsection.SetActive(true);
        StartCoroutine(DisplayDoneHeight());
		yield return new WaitForSeconds(0.5f);
		donegoldsection.SetActive(true);
        StartCoroutine(DisplayDoneGold());
		yield return new WaitForSeconds(0.5f);
		donecasualtiessection.SetActive(true);
        StartCoroutine(DisplayDoneCasualties());
		yield return new WaitForSeconds(0.5f);
		donetotalsection.SetActive(true);
        StartCoroutine(DisplayTotalLoot(story));
    }

    /// <summary>
    /// Counts up in steps of height / 20, 0.05 s apart, so about one second; a height of 0 skips
    /// the loop. Game Center receives the score in tenths of a metre, so 123.4 m is reported as
    /// 1234.
    /// </summary>
    IEnumerator DisplayDoneHeight(){
        float temp = 0;
        float increment = turtleheight/20f;
        while(temp < turtleheight){
            doneheightlabel.text = temp.ToString("F1");
            temp += increment;
            sound.GetComponent<SoundManager>().PlayTurtlePop();
            yield return new WaitForSeconds(0.05f);
        }
        doneheightlabel.text = turtleheight.ToString("F1");

        if(turtleheight > heighthighscore){
            heighthighscorelabel.text = "High Score!";
            heighthighscore = turtleheight;
            if(gamecenter){
                // report turtle height high score
                Social.ReportScore((long)(heighthighscore * 10), "tallesttotem", result => {
                    if(result){
                        Debug.Log("Successfully reported score");
                    }else{
                        Debug.Log("Failed to report SCORE");
                    }
                });
            }
        }

        StartCoroutine(DisplayMultiplier(0));
    }

    /// <summary>
    /// The step is at least 1 so the loop always ends; a gold count of 7 counts up one coin at a
    /// time.
    /// </summary>
    IEnumerator DisplayDoneGold(){
        int temp = 0;
        int increment = goldcount/20;
        if(increment < 1){
            increment = 1;
        }
        while(temp < goldcount){
            donegoldlabel.text = temp.ToString();
            temp += increment;
            sound.GetComponent<SoundManager>().PlayTurtlePop();
            yield return new WaitForSeconds(0.05f);
        }
        donegoldlabel.text = goldcount.ToString();

        if(goldcount > goldhighscore){
            goldhighscorelabel.text = "High Score!";
            goldhighscore = goldcount;
        }

        StartCoroutine(DisplayMultiplier(1));
    }

    /// <summary>
    /// Counts casualties in about ten steps, 0.1 s apart, with a minimum step of 1.
    /// </summary>
    IEnumerator DisplayDoneCasualties(){
        int temp = 0;
        int increment = casualtiescount/10;
        if(increment < 1){
            increment = 1;
        }
        while(temp < casualtiescount){
            donecasualtieslabel.text = temp.ToString();
            temp += increment;
            sound.GetComponent<SoundManager>().PlayTurtlePop();
            yield return new WaitForSeconds(0.1f);
        }
        donecasualtieslabel.text = casualtiescount.ToString();

        if(casualtiescount > casualtieshighscore){
            casualtieshighscorelabel.text = "High Score!";
            casualtieshighscore = casualtiescount;
        }

        StartCoroutine(DisplayMultiplier(2));
    }

    IEnumerator DisplayTotalLoot(int story){
        if(golddoubler){
            timestwolabel.SetActive(true);
            StartCoroutine(AnimateTimesTwo());
        }else{
            totalsprite.SetActive(true);
        }

        // Loot is the weighted sum cut to an int. For example, 100 m at multiplier 0.5, 40 gold at
        // 1.0 and 10 casualties at 1.0 give 50 + 40 + 10 = 100. With loot 0, the step is 0 and the
        // loop never runs.
        int loot = (int)(turtleheight * multipliers[0] + goldcount * multipliers[1] + casualtiescount * multipliers[2]);

        float temp = 0;
        float increment = loot / 20f;
        while(temp < loot){
            donetotallootlabel.text = temp.ToString("F0");
            temp += increment;
            sound.GetComponent<SoundManager>().PlayTurtlePop();
            yield return new WaitForSeconds(0.05f);
        }
        donetotallootlabel.text = loot.ToString();

        // With the doubler, GoldDoubleShift handles the high score, the save and the buttons after
        // doubling; otherwise they happen here with the plain loot.
        if(golddoubler){
            StartCoroutine(GoldDoubleShift(loot, story));
        }else{
            if(loot > loothighscore){
                loothighscorelabel.text = "High Score!";
                loothighscore = loot;
            }

            SavePrefs(loot);

            // In normal play the shop and next buttons appear. The exclamation shows for a new
            // hat, or when cheapest is nonzero and banked gold plus loot exceeds it. Story mode
            // shows the story button and a moved exclamation instead.
            if(story == 0){
                doneshopbutton.SetActive(true);
                donenextbutton.SetActive(true);
                if(newhat){
                    doneexclamation.SetActive(true);
                    StartCoroutine(AnimateExclamation());
                }else if(cheapest != 0){
                    if((previousgold + loot) > cheapest){
                        doneexclamation.SetActive(true);
                        StartCoroutine(AnimateExclamation());
                    }
                }
            }else if(story == 1){
                donestorybutton.SetActive(true);
                doneexclamation.transform.localPosition = new Vector3(30f, -125f, 0f);
                doneexclamation.SetActive(true);
                StartCoroutine(AnimateExclamation());
            }
        }
    }

    /// <summary>
    /// Counts a multiplier label up in 20 steps, 0.01 s apart, then writes the exact value.
    /// </summary>
    IEnumerator DisplayMultiplier(int which){
        float temp = 0f;
        while(temp < multipliers[which]){
            multiplierlabels[which].text = "x" + temp.ToString("F1");
            temp += multipliers[which]/20f;
            yield return new WaitForSeconds(0.01f);
        }
        multiplierlabels[which].text = "x" + multipliers[which].ToString("F1");
    }

    /// <summary>
    /// Slides the x2 label 60 units left and fades it, pulses the total, then doubles the loot, so
    /// 100 becomes 200. The high score and the save both use the doubled value.
    /// </summary>
    IEnumerator GoldDoubleShift(int loot, int story){
        yield return new WaitForSeconds(0.5f);
        TweenPosition.Begin(timestwolabel, 0.5f, new Vector3(timestwolabel.transform.localPosition.x - 60, timestwolabel.transform.localPosition.y, 0f));
        yield return new WaitForSeconds(0.25f);
        TweenAlpha.Begin(timestwolabel, 0.25f, 0f);
        yield return new WaitForSeconds(0.15f);

        TweenScale.Begin(donetotallootdisplay, 0.2f, new Vector3(1.2f, 1.2f, 1f));
        timestwolabel.SetActive(false);
        totalsprite.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(donetotallootdisplay, 0.2f, new Vector3(1f, 1f, 1f));

        loot *= 2;
        donetotallootlabel.text = loot.ToString();

        if(loot > loothighscore){
            loothighscorelabel.text = "High Score!";
            loothighscore = loot;
        }

        SavePrefs(loot);

        if(story == 0){
            doneshopbutton.SetActive(true);
            donenextbutton.SetActive(true);
            if(newhat){
                doneexclamation.SetActive(true);
                StartCoroutine(AnimateExclamation());
            }else if(cheapest != 0){
                if((previousgold + loot) > cheapest){
                    doneexclamation.SetActive(true);
                    StartCoroutine(AnimateExclamation());
                }
            }
        }else if(story == 1){
            donestorybutton.SetActive(true);
            doneexclamation.transform.localPosition = new Vector3(30f, -125f, 0f);
            doneexclamation.SetActive(true);
            StartCoroutine(AnimateExclamation());
        }
    }

    /// <summary>
    /// Pulses between 1.25 and 1 scale each second and restarts itself with no end condition.
    /// </summary>
    IEnumerator AnimateExclamation(){
        TweenScale.Begin(doneexclamation, 0.5f, new Vector3(1.25f, 1.25f, 0f));
        yield return new WaitForSeconds(0.5f);
        TweenScale.Begin(doneexclamation, 0.5f, new Vector3(1f, 1f, 0f));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(AnimateExclamation());
    }

    IEnumerator AnimateTimesTwo(){
        TweenScale.Begin(timestwolabel, 0.5f, new Vector3(1.1f, 1.1f, 0f));
        yield return new WaitForSeconds(0.5f);
        TweenScale.Begin(timestwolabel, 0.5f, new Vector3(1f, 1f, 0f));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(AnimateTimesTwo());
    }

    /// <summary>
    /// Takes progress as a fraction: 250 of 500 turtles gives 0.5, reported as 50. At 1 or more it
    /// reports 100, and on success stores the id as a PlayerPrefs key so SavePrefs skips it next
    /// time.
    /// </summary>
    void ReportAchievementProgress(string achievement, float percentage){
        if(percentage >= 1){
            Social.ReportProgress(achievement, 100, result => {
                if(result){
                    PlayerPrefs.SetInt(achievement, 1);
                }else{
                    Debug.Log("Failed to report achievement");
                }
            });
        }else{
            Social.ReportProgress(achievement, percentage * 100, result => {
                if(result){
                    Debug.Log("Succeeded to report achievement");
                }else{
                    Debug.Log("Failed to report achievement");
                }
            });
        }
    }

    void SavePrefs(int loot){
        PlayerPrefs.SetFloat("heighthighscore", heighthighscore);
        PlayerPrefs.SetInt("goldhighscore", goldhighscore);
        PlayerPrefs.SetInt("casualtieshighscore", casualtieshighscore);
        PlayerPrefs.SetInt("loothighscore", loothighscore);

        // Saves daycount + 1 so that the next load starts on the following day.
        PlayerPrefs.SetInt("daycount", daycount + 1);
        PlayerPrefs.SetInt("princesslevel", princesslevel);

        // Banks this round's loot on top of the gold loaded in Start. plusgold and showplusgold
        // store the amount just gained and a flag for showing it.
        PlayerPrefs.SetInt("goldcount", previousgold + loot);
        PlayerPrefs.SetInt("plusgold", loot);
        PlayerPrefs.SetInt("showplusgold", 1);

        totalloot += loot;
        PlayerPrefs.SetInt("totalloot", totalloot);
        // The gold hat track is checked here because totalloot only changes when a round is saved.
        if(totalloot >= goldnext && goldnext != 0){
            StartCoroutine(HatInOut());
            goldunlock = goldunlock.Substring(0, goldindex) + "2" + goldunlock.Substring(goldindex + 1);
            goldselect = goldselect.Substring(0, goldindex) + "1" + goldselect.Substring(goldindex + 1);
            goldindex++;
            if(goldindex <= goldmax - 1){
                goldnext = goldhatprices[goldindex];
            }else{
                goldnext = 0;
            }
        }

        // Rebuilds the strings in the same segment order that Start cut them, so each track's
        // characters return to their original positions.
        string saveunlock = turtleunlock;
        saveunlock += tutorialunlock;
        saveunlock += casualtyunlock;
        saveunlock += goldunlock;
        saveunlock += pruneunlock;
        saveunlock += princessunlock;
        saveunlock += heightunlock;
        saveunlock += donorunlock;
        saveunlock += eggunlock;
        saveunlock += dayunlock;
        saveunlock += turkeyunlock;
        saveunlock += buttonunlock;
        saveunlock += upgradeunlock;
        saveunlock += shipunlock;
        saveunlock += mushroomunlock;
        PlayerPrefs.SetString("hatunlock", saveunlock);
        string saveselect = turtleselect;
        saveselect += tutorialselect;
        saveselect += casualtyselect;
        saveselect += goldselect;
        saveselect += pruneselect;
        saveselect += princessselect;
        saveselect += heightselect;
        saveselect += donorselect;
        saveselect += eggselect;
        saveselect += dayselect;
        saveselect += turkeyselect;
        saveselect += buttonselect;
        saveselect += upgradeselect;
        saveselect += shipselect;
        saveselect += mushroomselect;
        PlayerPrefs.SetString("hatselect", saveselect);

        PlayerPrefs.SetInt("totalturtles", totalturtles);
        PlayerPrefs.SetInt("totalcasualties", totalcasualties);
        PlayerPrefs.SetInt("totalprunes", totalprunes);
        PlayerPrefs.SetFloat("totalheight", totalheight);
        PlayerPrefs.SetInt("totaleggs", totaleggs);
        PlayerPrefs.SetInt("totalturkeys", totalturkeys);
        PlayerPrefs.SetInt("totalmushrooms", totalmushrooms);

        if(gamecenter){
            // report score
            Social.ReportScore(PlayerPrefs.GetInt("totalloot"), "totalgold", result => {
                if(result){
                    Debug.Log("Successfully reported score");
                }else{
                    Debug.Log("Failed to report SCORE");
                }
            });

            // For each hat not yet reported complete, sends progress as total over price; the same
            // loop shape repeats for every track below.
            for(int i = 0; i < turtlemax; i++){
                if(PlayerPrefs.GetInt(gcturtlenames[i]) == 0){
                    float percentage = (float)totalturtles / turtlehatprices[i];
                    ReportAchievementProgress(gcturtlenames[i], percentage);
                }
            }

            for(int i = 0; i < casualtymax; i++){
                if(PlayerPrefs.GetInt(gccasualtynames[i]) == 0){
                    float percentage = (float)totalcasualties / casualtyhatprices[i];
                    ReportAchievementProgress(gccasualtynames[i], percentage);
                }
            }

            for(int i = 0; i < goldmax; i++){
                if(PlayerPrefs.GetInt(gcgoldnames[i]) == 0){
                    float percentage = (float)totalloot / goldhatprices[i];
                    ReportAchievementProgress(gcgoldnames[i], percentage);
                }
            }

            for(int i = 0; i < prunemax; i++){
                if(PlayerPrefs.GetInt(gcprunenames[i]) == 0){
                    float percentage = (float)totalprunes / prunehatprices[i];
                    ReportAchievementProgress(gcprunenames[i], percentage);
                }
            }

            for(int i = 0; i < heightmax; i++){
                if(PlayerPrefs.GetInt(gcheightnames[i]) == 0){
                    float percentage = totalheight / heighthatprices[i];
                    ReportAchievementProgress(gcheightnames[i], percentage);
                }
            }

            for(int i = 0; i < eggmax; i++){
                if(PlayerPrefs.GetInt(gceggnames[i]) == 0){
                    float percentage = (float)totaleggs / egghatprices[i];
                    ReportAchievementProgress(gceggnames[i], percentage);
                }
            }

            for(int i = 0; i < daymax; i++){
                if(PlayerPrefs.GetInt(gcdaynames[i]) == 0){
                    float percentage = (float)(daycount + 1) / dayhatprices[i];
                    ReportAchievementProgress(gcdaynames[i], percentage);
                }
            }

            for(int i = 0; i < turkeymax; i++){
                if(PlayerPrefs.GetInt(gcturkeynames[i]) == 0){
                    float percentage = (float)totalturkeys / turkeyhatprices[i];
                    ReportAchievementProgress(gcturkeynames[i], percentage);
                }
            }

            for(int i = 0; i < mushroommax; i++){
                if(PlayerPrefs.GetInt(gcmushroomnames[i]) == 0){
                    float percentage = (float)totalmushrooms / mushroomhatprices[i];
                    ReportAchievementProgress(gcmushroomnames[i], percentage);
                }
            }

            if(PlayerPrefs.GetInt("princess") == 0){
                // Princess progress is the level out of 5; level 5 reports complete.
                float percentage = princesslevel / 5f;
                ReportAchievementProgress("princess", percentage);
            }
        }
    }

    public void OnPauseClick(){
        sound.GetComponent<SoundManager>().PlayButton();
        // Toggles between a time scale of exactly 1 and 0. While paused, the pause block is
        // enlarged to 10 by 15 and centred; unpausing puts it back in the same per-device spot
        // Awake used.
        if(Time.timeScale == 1.0f){
            Time.timeScale = 0.0f;
            TweenPosition.Begin(pausebackground, 0.375f, new Vector3(0f, 0f, 0f));
            pauseblock.transform.localScale = new Vector3(10f, 15f, 1f);
            pauseblock.transform.localPosition = new Vector3(0f, 0f, 5f);
        }else if(Time.timeScale == 0.0f){
            Time.timeScale = 1.0f;
            TweenPosition.Begin(pausebackground, 0.375f, new Vector3(0f, 600f, 0f));
            pauseblock.transform.localScale = new Vector3(1f, 1f, 1f);
            if(ipad){
                pauseblock.transform.localPosition = new Vector3(-3.25f, 4.65f, 5f);
            }else if(phonefive){
                pauseblock.transform.localPosition = new Vector3(-2.35f, 4.65f, 5f);
            }else{
                pauseblock.transform.localPosition = new Vector3(-2.5f, 4.45f, 5f);
            }
        }
    }

    public void OnMusicClick(){
        sound.GetComponent<SoundManager>().PlayButton();
        // The sound manager toggles the music itself; this flag and the off icon only mirror its
        // state.
        sound.GetComponent<SoundManager>().ChangeMusicState(1);

        if(musicon){
            musicon = false;
            offmusic.SetActive(true);
        }else{
            musicon = true;
            offmusic.SetActive(false);
        }
    }

    public void OnSFXClick(){
        sound.GetComponent<SoundManager>().PlayButton();
        // Toggles sound effects the same way the music handler does.
        sound.GetComponent<SoundManager>().ChangeSFXState();

        if(sfxon){
            sfxon = false;
            offsfx.SetActive(true);
        }else{
            sfxon = true;
            offsfx.SetActive(false);
        }
    }

    public void OnQuitClick(){
        sound.GetComponent<SoundManager>().PlayButton();
        // Time.timeScale is global and carries into the next scene, so it is reset in case the
        // quit comes from the pause menu.
        Time.timeScale = 1.0f;
        // The banner exists whenever ads are not removed, shown at day's end or not, so it is
        // destroyed on leaving.
        if(!removeads){
            iAdBannerController.instance.DestroyBanner(basicbanner.id);
        }

        // The scene loads in the fade's completion callback, after the screen is fully black.
        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => Application.LoadLevel("Menu"));
    }

    public void OnShopClick(){
        sound.GetComponent<SoundManager>().PlayButton();
        // Removes the banner before the scene change, as the quit handler does.
        if(!removeads){
            iAdBannerController.instance.DestroyBanner(basicbanner.id);
        }

        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => Application.LoadLevel("Shop"));
    }

    public void OnNextClick(){
        sound.GetComponent<SoundManager>().PlayButton();
        if(!removeads){
            iAdBannerController.instance.DestroyBanner(basicbanner.id);
        }

        // Loads the game scene again for the next day, which reads the values SavePrefs just
        // stored.
        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => Application.LoadLevel("Basic"));
    }

    public void OnStoryClick(){
        sound.GetComponent<SoundManager>().PlayButton();

        // Fades to black and loads the story scene in the fade callback.
        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => Application.LoadLevel("Story"));
    }
}
