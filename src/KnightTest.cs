/*
 * Scene harness that spawns knight views from an inspector-set prefab. It rebuilds them when the
 * chosen career, level, animation or face changes, or when needUpdate is ticked. Career all lays
 * out every career, either as a grid of levels when level is 0 or as a single row at one level;
 * any other career spawns one knight. The armor toggles are copied into a dictionary only during a
 * rebuild, and they decide which pieces each view removes.
 */
using Model;
using System.Collections.Generic;
using UnityEngine;

public class KnightTest : MonoBehaviour 
{
    public enum Animations
    {
        idle = 0,
        run,
        salut,
        stop,
        dismount0,
        dismount1,
        dismount2,
    }

    public enum Career
    {
        all = 0,
        normal,
        paropank,
        alchemist,
        warlock,
        samurai,
        ninja,
        vampire
    }

	public KnightView knightPrefab;
	public Animations animationType;
	public Career career;
    public int level;
	public bool needUpdate;
	public KnightHead.FaceType face;

	public bool Helm = true;
	public bool Shoulder = true;
	public bool Chest = true;
	public bool Arms = true;
	public bool Lance = true;
	public bool Shield = true;
	public bool Legs = true;
	public bool Horse = true;

	private Dictionary<Model.Armor.Type, bool> armors = new Dictionary<Model.Armor.Type, bool>();
	private Animations prevAnimation;
	private Career prevCareer;
    /// <summary>
    /// -1 differs from any inspector level other than -1, so the first Update rebuilds.
    /// </summary>
    private int prevLevel = -1;
	private KnightHead.FaceType prevFace;

    /// <summary>
    /// All eight types are seeded here, so the indexer writes in Update and the lookups in
    /// UpdateView never miss a key.
    /// </summary>
    void Awake()
    {
		armors.Add(Model.Armor.Type.Arms, false);
		armors.Add(Model.Armor.Type.Helm, false);
		armors.Add(Model.Armor.Type.Chest, false);
		armors.Add(Model.Armor.Type.Legs, false);
		armors.Add(Model.Armor.Type.Lance, false);
		armors.Add(Model.Armor.Type.Horse, false);
		armors.Add(Model.Armor.Type.Shield, false);
		armors.Add(Model.Armor.Type.Shoulder, false);
    }

    void ShowAll()
    {
		var careers = new string[] { "normal", "paropank", "alchemist", "warlock", "samurai", "ninja", "vampire" };
		
		// Level 0 shows seven rows, one per career, with levels 1, 6, 11 and 16 across. For
		// example, alchemist is row 2, and at level 11 it lands at x = -20, y = 0.
		var isViewingMode = level == 0;
		if (isViewingMode)
		{
            float x = -180;
            float y = 100;

            for (int j = 0; j < careers.Length; j++)
            {
                for (int i = 1; i < 20; i += 5)
                {
                    KnightView knight = (KnightView)Instantiate(knightPrefab);
                    knight.Create(careers[j], i);
                    knight.transform.position = new Vector3(x, y, 0f);
                    knight.transform.localScale *= 0.3f;
                    knight.transform.parent = transform;
                    knight.transform.GetChild(0).animation.Play(animationType.ToString());
                    UpdateView(knight);
                    x += 80;
                }
                y -= 50;
                x = -180;
            }
		}
		else
		{
		    float x = -200f;
			float y = 0f;
            for (int j = 0; j < careers.Length; j++)
            {
                KnightView knight = (KnightView)Instantiate(knightPrefab);
                // The level is clamped to 1..20, so -3 becomes 1 and 25 becomes 20.
                knight.Create(careers[j], Mathf.Clamp(level, 1, 20));
                knight.transform.position = new Vector3(x, y, 0f);
                knight.transform.localScale *= 0.3f;
                knight.transform.parent = transform;
                knight.transform.GetChild(0).animation.Play(animationType.ToString());
                UpdateView(knight);
                x += 80;
            }
		}
    }

    void UpdateView(KnightView view)
    {
        // The shield clip runs on layer 10 with blending and speed 0, so it holds a fixed pose
        // over the base animation.
        AnimationState shieldState = view.transform.GetChild(0).animation["shield_move"];
        shieldState.layer = 10;
        shieldState.blendMode = AnimationBlendMode.Blend;
        view.transform.GetChild(0).animation.Play("shield_move");
        shieldState.speed = 0f;

        // Only unchecked pieces are removed; checked ones stay as Create built them.
        foreach (var armor in armors.Keys)
        {
            if (!armors[armor])
                view.RemoveArmor(armor);
        }

        view.SetHead(face);
        view.PutHelm(armors[Model.Armor.Type.Helm]);
    }

	void ShowOne()
	{
	    KnightView knight = (KnightView)Instantiate(knightPrefab);
        // The enum name is used as the career string, so Career.ninja gives "ninja".
        knight.Create(career.ToString(), Mathf.Clamp(level, 1, 20));
	    knight.transform.position = new Vector3(0f, -30f, 0f);
	    knight.transform.parent = transform;
	    knight.transform.GetChild(0).animation.Play(animationType.ToString());
        UpdateView(knight);
	}

    // Update is called once per frame
    void Update()
    {
        // Armor toggles alone do not trigger a rebuild; tick needUpdate to apply them.
        if (needUpdate || career != prevCareer || level != prevLevel
            || animationType != prevAnimation || face != prevFace)
        {
			armors[Model.Armor.Type.Arms] = Arms;
			armors[Model.Armor.Type.Helm] = Helm;
			armors[Model.Armor.Type.Chest] = Chest;
			armors[Model.Armor.Type.Legs] = Legs;
			armors[Model.Armor.Type.Lance] = Lance;
			armors[Model.Armor.Type.Horse] = Horse;
			armors[Model.Armor.Type.Shield] = Shield;
			armors[Model.Armor.Type.Shoulder] = Shoulder;

            transform.DestroyAllChildren();
            
            if (career == Career.all)
                ShowAll();
            else
                ShowOne();
            prevAnimation = animationType;
            prevCareer = career;
            prevLevel = level;
            needUpdate = false;
			prevFace = face;
        }
    }

}
