/*
 * Builds each scene in code when World's scene loader asks for it by name. Every build starts with
 * a "Main Camera" carrying a Camera and an AudioSource, adds the scene's manager script, then
 * wires hand-made objects into its public fields, some of them by reflection on field names. Fill
 * runs last and gives each public field still null or destroyed a blank: GameObjects and
 * components on new children of the camera, named sprites and clips, and arrays sized from the
 * sizes table. Prefab hands template objects to World.Prefab, and the scripts receive whatever
 * that call returns. Blank's name rules decide which blanks carry a UILabel and which start
 * inactive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each scene as Unity would load it: the camera with the scene's script, the objects that
/// carry behaviour made by hand, and every other public field the script reads filled with a blank.
/// </summary>
public static class Scenes
{
	// how many each array holds, as many as the scripts index
	static readonly Dictionary<string, int> sizes = new Dictionary<string, int> {
		{ "backgrounds", 4 }, { "skys", 6 }, { "forests", 6 }, { "grasses", 6 }, { "allhats", 35 },
		{ "hats", 35 }, { "hatchecks", 35 }, { "questionbuttons", 35 }, { "questionpanels", 9 },
		{ "lockedsections", 5 }, { "multiplierlabels", 3 }, { "badsphonefour", 7 }, { "badsphonefive", 7 },
		{ "badspad", 7 },
	};

	/// <summary>
	/// The camera of the scene being built; Blank parents every blank to it, so blanks can be made
	/// only after Build has set it, and each Build replaces it.
	/// </summary>
	static GameObject cam;

	public static void Build(string name)
	{
		cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		cam.transform.position = new Vector3(0, 5, -10);
		MonoBehaviour script;
		// Menu needs nothing beyond its script; Fill supplies the rest.
		if(name == "Menu")
		{
			script = cam.AddComponent<MenuManager>();
		}
		else if(name == "Story")
		{
			script = Story();
		}
		else if(name == "Tutorial")
		{
			script = Tutorial();
		}
		else if(name == "Basic")
		{
			script = Basic();
		}
		else if(name == "Shop")
		{
			ShopManager shop = cam.AddComponent<ShopManager>();
			shop.sound = Sound(false);
			// each lockable section holds its controls, so hiding the section hides them all
			foreach(string section in new string[] { "Prune", "Egg", "Turkey", "Mushroom", "Ship" })
			{
				string lower = section.ToLower();
				GameObject parent = Blank(lower + "section");
				// ShopManager must have a public field for every name built here, such as
				// prunesection, prunelevellabel, pruneslider and prunebuy; if one is missing,
				// GetField returns null and the build throws.
				typeof(ShopManager).GetField(lower + "section").SetValue(shop, parent);
				foreach(string part in new string[] { "levellabel", "nextlabel", "slider", "buy" })
				{
					FieldInfo f = typeof(ShopManager).GetField(lower + part);
					object made = Make(f.FieldType, f.Name);
					(made as GameObject ?? ((Component)made).gameObject).transform.parent = parent.transform;
					f.SetValue(shop, made);
				}
				// For "Prune" these are "pruneupgrade", which sends OnUpgradePruneClick, and
				// "prunequestion", which sends OnPruneQuestionClick.
				Sends(lower + "upgrade", "OnUpgrade" + section + "Click").transform.parent = parent.transform;
				Sends(lower + "question", "On" + section + "QuestionClick").transform.parent = parent.transform;
			}
			// Made here so the board label has its text; Fill would otherwise leave it a blank.
			shop.boardlabel = (UILabel)Make(typeof(UILabel), "boardlabel");
			shop.boardlabel.text = "New Hat Unlocked!";
			script = shop;
		}
		else if(name == "Hats")
		{
			HatsManager hats = cam.AddComponent<HatsManager>();
			hats.sound = Sound(true);
			hats.hats = new GameObject[35];
			// the hat handlers, in the order of the hats they choose
			List<MethodInfo> handlers = typeof(HatsManager).GetMethods().Where(m => m.Name.Contains("Hat") && m.Name.EndsWith("Click")
				&& !m.Name.Contains("Question") && !m.Name.Contains("Leave")).OrderBy(m => m.MetadataToken).ToList();
			for(int i = 0; i < 35; i++)
			{
				// There must be at least 35 matching handlers, or handlers[i] throws; the UIButton
				// makes Click check isEnabled on each hat.
				hats.hats[i] = Sends("hats" + i, handlers[i].Name);
				hats.hats[i].AddComponent<UIButton>();
			}
			script = hats;
		}
		else
		{
			throw new ArgumentException("no scene " + name);
		}
		// Fill runs last, so it sees the fields set above and fills only those still empty.
		Fill(script);
	}

	// a blank object named after the field, a child of the camera
	static GameObject Blank(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = cam.transform;
		// A name ending in "display" gets a UILabel, which is what Show prints.
		if(name.EndsWith("display"))
		{
			go.AddComponent<UILabel>();
		}
		// what the scripts only ever switch on starts hidden
		foreach(string hidden in new string[] { "lockedsections", "prompt", "button", "exclamation", "daycountdisplay" })
		{
			// The &= style keeps a blank hidden once any word matches: "donenextbutton" and
			// "questionbuttons0" both contain "button" and start inactive, and "daycountdisplay"
			// gets a label but starts hidden.
			go.activeSelf = go.activeSelf && !name.Contains(hidden);
		}
		return go;
	}

	// a blank button that sends its handler when pressed
	static GameObject Sends(string name, string handler)
	{
		GameObject go = Blank(name);
		// Click finds buttons through this functionName.
		go.AddComponent<UIButtonMessage>().functionName = handler;
		return go;
	}

	static GameObject Root(string name, Vector3 position)
	{
		// Unlike Blank, a root object is not a child of the camera.
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go;
	}

	static Collider2D Circle(GameObject go, float radius, bool trigger)
	{
		Collider2D c = go.AddComponent<Collider2D>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	static Rigidbody2D Body(GameObject go, float gravity, bool kinematic)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = gravity;
		body.isKinematic = kinematic;
		return body;
	}

	static GameObject Prefab(string name, int layer, Action<GameObject> make)
	{
		// The make callback adds the parts before registration, and the object World.Prefab
		// returns is the one the scripts receive.
		GameObject go = new GameObject(name);
		go.layer = layer;
		if(make != null)
		{
			make(go);
		}
		return World.Prefab(go);
	}

	static GameObject[] Prefabs(string name, int count, int layer, Action<GameObject> make)
	{
		GameObject[] all = new GameObject[count];
		for(int i = 0; i < count; i++)
		{
			// Names get an index, such as "prune0" to "prune4", and make runs once for each, so
			// every copy gets its own components.
			all[i] = Prefab(name + i, layer, make);
		}
		return all;
	}

	// a trigger on the lane's layer, for lanes and pickups
	static Action<GameObject> Trigger<T>() where T : Component, new()
	{
		// Trigger<Transform> means collider only: the component add is skipped, since every object
		// already has a Transform.
		return go => { Circle(go, 0.5f, true); if(typeof(T) != typeof(Transform)) { go.AddComponent<T>(); } };
	}

	static GameObject Sound(bool active)
	{
		GameObject go = new GameObject("sound");
		go.AddComponent<AudioSource>();
		SoundManager sound = go.AddComponent<SoundManager>();
		sound.audiosources = new AudioSource[4];
		for(int i = 0; i < 4; i++)
		{
			GameObject source = new GameObject("audiosource" + i);
			source.transform.parent = go.transform;
			sound.audiosources[i] = source.AddComponent<AudioSource>();
		}
		sound.soundeffects = new AudioClip[12];
		for(int i = 0; i < 12; i++)
		{
			sound.soundeffects[i] = new AudioClip("soundeffect" + i);
		}
		sound.backgrounds = new AudioClip[3];
		for(int i = 0; i < 3; i++)
		{
			sound.backgrounds[i] = new AudioClip("background" + i);
		}
		// Active is set last, after the sources and clips are in place.
		go.activeSelf = active;
		return go;
	}

	static GameObject Ground(int layer)
	{
		// the project's layer matrix: dead turtles (11) fall through turtles and ground to the recycle
		foreach(int living in new int[] { 8, 9, 12, 14, 17 })
		{
			Physics2D.IgnoreLayerCollision(11, living);
		}
		GameObject ground = Root("ground", new Vector3(0, -49.5f, 0));
		ground.layer = layer;
		// A circle of radius 50 centred at y = -49.5 has its top at y = 0.5.
		Circle(ground, 50, false);
		return ground;
	}

	static GameObject Plane(string name, bool scene, Action<GameObject, GameObject> script)
	{
		GameObject plane = new GameObject(name);
		// Layer 16 is the bit in the managers' deathmask, 1 << 16, and the layer that DeathPlane
		// raycasts on to start a drag.
		plane.layer = 16;
		Body(plane, 0, false);
		Circle(plane, 0.5f, false);
		plane.AddComponent<Animation>();
		plane.AddComponent<AudioSource>();
		GameObject flames = new GameObject("flames");
		flames.transform.parent = plane.transform;
		script(plane, flames);
		// A scene plane stays a live object; otherwise it is registered as a prefab template.
		return scene ? plane : World.Prefab(plane);
	}

	static MonoBehaviour Story()
	{
		StoryManager story = cam.AddComponent<StoryManager>();
		story.sound = Sound(false);
		story.basicship = Root("basicship", new Vector3(0, 14, 0));
		story.basicship.AddComponent<Animation>();
		story.basicship.AddComponent<ImpShip>().animate = story.basicship.animation;
		story.princess = Root("princess", new Vector3(0, 3, 0));
		Body(story.princess, 0, false);
		story.princess.AddComponent<Animation>();
		story.fireworks = Prefabs("firework", 5, 0, null);
		return story;
	}

	static MonoBehaviour Tutorial()
	{
		TutorialManager tut = cam.AddComponent<TutorialManager>();
		tut.sound = Sound(false);
		// 1 << 16 selects only layer 16, the planes' layer.
		tut.deathmask = 1 << 16;
		tut.green = Prefab("green", 8, go => {
			Body(go, 1, false);
			Circle(go, 0.5f, false);
			TutorialTurtle turtle = go.AddComponent<TutorialTurtle>();
			turtle.face = new GameObject("face");
			turtle.face.transform.parent = go.transform;
			turtle.face.AddComponent<SpriteRenderer>();
			turtle.aliveface = new Sprite("aliveface");
			turtle.deadface = new Sprite("deadface");
		});
		// The ground is on layer 9, the stacked layer, so a falling tutorial turtle that touches
		// it connects to it as if to a stack and then becomes layer 9 itself.
		Ground(9);
		GameObject explosion = Prefab("explosion", 0, null);
		tut.rightdeathplane = Plane("rightdeathplane", true, (go, flames) => {
			TutorialDeathPlane plane = go.AddComponent<TutorialDeathPlane>();
			plane.right = true;
			plane.flames = flames;
			plane.explosion = explosion;
		});
		tut.rightdeathplane.activeSelf = false;
		tut.poopturtle = Root("poopturtle", new Vector3(20, 10, 0));
		Body(tut.poopturtle, 1, true);
		Circle(tut.poopturtle, 0.5f, false);
		tut.poopturtle.AddComponent<Animation>();
		tut.poopturtle.AddComponent<TutorialPoopTurtle>();
		foreach(float y in new float[] { 15, 17, 24 })
		{
			// Coins at heights 15, 17 and 24, with the prune between them at 20.
			Trigger<TutorialCoin>()(Root("coin", new Vector3(0, y, 0)));
		}
		Trigger<TutorialPoopTurtles>()(Root("prune", new Vector3(0, 20, 0)));
		tut.princess = Root("princess", new Vector3(0, 2, 0));
		Body(tut.princess, 0, false);
		tut.impship = Root("impship", new Vector3(3, 52, 0));
		Body(tut.impship, 0, false);
		return tut;
	}

	static MonoBehaviour Basic()
	{
		Manager manage = cam.AddComponent<Manager>();
		manage.sound = Sound(true);
		manage.deathmask = 1 << 16;
		manage.green = Prefab("green", 8, go => {
			go.AddComponent<SpriteRenderer>();
			Body(go, 1, false);
			Circle(go, 0.5f, false);
			Turtle turtle = go.AddComponent<Turtle>();
			turtle.hat = new GameObject("hat");
			turtle.hat.transform.parent = go.transform;
			turtle.hat.AddComponent<SpriteRenderer>();
			turtle.face = new GameObject("face");
			turtle.face.transform.parent = go.transform;
			turtle.face.AddComponent<SpriteRenderer>();
			turtle.greenbodies = new Sprite[] { new Sprite("green0"), new Sprite("green1"), new Sprite("green2") };
			turtle.pinkbodies = new Sprite[] { new Sprite("pink0"), new Sprite("pink1"), new Sprite("pink2") };
			turtle.aliveface = new Sprite("aliveface");
			turtle.deadface = new Sprite("deadface");
			turtle.happyface = new Sprite("happyface");
		});
		// Ground on layer 12 means a DeathPlane that hits it makes only the small explosion, not
		// the one that kills nearby turtles.
		Ground(12);
		manage.recycle = Blank("recycle");
		Circle(manage.recycle, 2.5f, true);
		manage.recycle.AddComponent<Recycle>();
		manage.goodportal = Blank("goodportal");
		Body(manage.goodportal, 0, true);
		Circle(manage.goodportal, 0.5f, true);
		manage.goodportal.AddComponent<GoodCheck>();
		// A kinematic body on layer 16: DeathPlane's raycast returns early on a kinematic hit, so
		// a press here never starts a drag.
		manage.pauseblock = Blank("pauseblock");
		manage.pauseblock.layer = 16;
		Body(manage.pauseblock, 0, true);
		Circle(manage.pauseblock, 0.4f, true);
		// Blank's "button" rule makes these three start hidden, so Click refuses them until a
		// script shows them.
		manage.doneshopbutton = Sends("doneshopbutton", "OnShopClick");
		manage.donenextbutton = Sends("donenextbutton", "OnNextClick");
		manage.donestorybutton = Sends("donestorybutton", "OnStoryClick");
		string names = Path.Combine(AppContext.BaseDirectory, "turtlenames.txt");
		// Fill skips TextAsset fields, so this file is the only source; if it is missing,
		// File.ReadAllText throws and Basic is not built.
		manage.textfile = new TextAsset(File.ReadAllText(names));
		manage.whitenametext = Root("whitenametext", Vector3.zero);
		manage.whitenametext.AddComponent<TextMesh>();
		manage.blacknametext = Root("blacknametext", Vector3.zero);
		manage.blacknametext.AddComponent<TextMesh>();
		// Both planes share one explosion template.
		GameObject explosion = Prefab("explosion", 0, null);
		manage.leftdeathplane = Plane("leftdeathplane", false, (go, flames) => {
			DeathPlane plane = go.AddComponent<DeathPlane>();
			plane.flames = flames;
			plane.explosion = explosion;
		});
		manage.rightdeathplane = Plane("rightdeathplane", false, (go, flames) => {
			DeathPlane plane = go.AddComponent<DeathPlane>();
			plane.right = true;
			plane.flames = flames;
			plane.explosion = explosion;
		});
		manage.poopturtles = Prefabs("poopturtle", 5, 0, go => {
			Body(go, 1, false);
			// the root's circle only reports; the inner one, on layer 17, is what lands
			Circle(go, 0.5f, true);
			go.AddComponent<Animation>();
			go.AddComponent<PoopTurtle>();
			GameObject body = new GameObject("body");
			body.transform.parent = go.transform;
			GameObject inner = new GameObject("inner");
			inner.transform.parent = body.transform;
			inner.layer = 17;
			Circle(inner, 0.5f, false);
		});
		// The sets give field names such as prunes, prunesfive and prunespad; Manager needs a
		// public array field for every name, or SetArray throws.
		string[] sets = { "", "five", "pad" };
		foreach(string set in sets)
		{
			SetArray(manage, "prunes" + set, Prefabs("prune", 5, 0, Trigger<PoopTurtles>()));
			SetArray(manage, "eggs" + set, Prefabs("egg", 5, 0, Trigger<InfiniteTurtles>()));
			SetArray(manage, "turkeys" + set, Prefabs("turkey", 5, 0, Trigger<BigTurtles>()));
			SetArray(manage, "mushrooms" + set, Prefabs("mushroom", 5, 0, Trigger<AddTurtles>()));
			SetArray(manage, "golds" + set, Prefabs("gold", 12, 0, Trigger<Coin>()));
			// no hazard behaviour is in the code: the lanes are placeholders on layer 10
			foreach(string lane in new string[] { "wingedbombs1x", "wingedbombs2x", "wingedbombs3x" })
			{
				// Eleven objects for each winged-bomb lane, on layer 10.
				SetArray(manage, lane + set, Prefabs(lane, 11, 10, Trigger<Transform>()));
			}
			foreach(string lane in new string[] { "floatingspikes1x", "floatingspikes2x", "bigbombs", "boosts1x", "boosts2x" })
			{
				// Four objects for each of these lanes.
				SetArray(manage, lane + set, Prefabs(lane, 4, 10, Trigger<Transform>()));
			}
		}
		manage.ship = Root("ship", new Vector3(0, 5, -2.5f));
		manage.ship.layer = 12;
		Circle(manage.ship, 1.5f, false);
		manage.ship.AddComponent<Animation>();
		// The ship, princess and final ship start inactive.
		manage.ship.activeSelf = false;
		manage.princess = Root("princess", Vector3.zero);
		manage.princess.AddComponent<Animation>();
		manage.princess.AddComponent<ImpShip>().animate = manage.princess.animation;
		Body(manage.princess, 0, false);
		manage.princess.activeSelf = false;
		manage.princessdrops = Prefabs("princessdrop", 4, 0, null);
		manage.finalship = Root("finalship", Vector3.zero);
		manage.finalship.AddComponent<Animation>();
		manage.finalship.AddComponent<FinalShip>();
		manage.finalship.activeSelf = false;
		manage.finalprincess = Root("finalprincess", new Vector3(0, 352, 0));
		Body(manage.finalprincess, 0, false);
		manage.fireworks = Prefabs("firework", 5, 0, null);
		// Four backgrounds, matching the "backgrounds" entry in sizes.
		manage.backgrounds = new GameObject[4];
		for(int i = 0; i < 4; i++)
		{
			manage.backgrounds[i] = Blank("background" + i);
			manage.backgrounds[i].AddComponent<SpriteRenderer>();
		}
		manage.forestbackground = Blank("forestbackground");
		manage.forestbackground.AddComponent<SpriteRenderer>();
		manage.grassbackground = Blank("grassbackground");
		manage.grassbackground.AddComponent<SpriteRenderer>();
		return manage;
	}

	static void SetArray(MonoBehaviour script, string field, GameObject[] value)
	{
		// Sets the field by name through reflection; if there is no such public field, GetField
		// returns null and this throws.
		script.GetType().GetField(field).SetValue(script, value);
	}

	// fills each public field the script reads and the scene left empty with a blank
	static void Fill(MonoBehaviour script)
	{
		// Only public instance fields are filled; private ones are never touched.
		foreach(FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object value = f.GetValue(script);
			Type type = f.FieldType;
			// A null value, or a Unity object that tests false, counts as empty; value-type fields
			// such as ints and floats box to non-null and are always skipped.
			if(value != null && !(value is UnityEngine.Object && !(UnityEngine.Object)value))
			{
				continue;
			}
			if(type.IsArray)
			{
				int count;
				// The count comes from sizes, such as 35 for "allhats"; otherwise it is 4 for a
				// name ending in "corners" and 5 for any other, with elements named like "skys0"
				// to "skys5".
				if(!sizes.TryGetValue(f.Name, out count))
				{
					count = f.Name.EndsWith("corners") ? 4 : 5;
				}
				Array items = Array.CreateInstance(type.GetElementType(), count);
				for(int i = 0; i < count; i++)
				{
					// An element type that Make can't build leaves that slot null.
					items.SetValue(Make(type.GetElementType(), f.Name + i), i);
				}
				f.SetValue(script, items);
			}
			else if(type != typeof(TextAsset))
			{
				object made = Make(type, f.Name);
				if(made != null)
				{
					f.SetValue(script, made);
				}
			}
		}
	}

	static object Make(Type type, string name)
	{
		if(type == typeof(GameObject))
		{
			return Blank(name);
		}
		if(typeof(Component).IsAssignableFrom(type))
		{
			GameObject go = Blank(name);
			// The component is added by its type name on a new blank named after the field.
			return go.AddComponent(type.Name);
		}
		if(type == typeof(Sprite))
		{
			return new Sprite(name);
		}
		if(type == typeof(AudioClip))
		{
			return new AudioClip(name);
		}
		return null;
	}
}
