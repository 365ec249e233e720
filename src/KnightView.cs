/*
 * Builds and dresses the 3D knight model inside this object. Create removes any earlier model,
 * instantiates the KnightMesh prefab mirrored on x and turned 90° on y, copies missing animation
 * clips from knightAnimationsPrefab, and plays idle at a random speed between 0.9 and 1.1. The
 * helm, face and armor methods work through the mesh and knight that Create sets, so Create must
 * be called before them.
 */
using UnityEngine;

public class KnightView : MonoBehaviour {
  public GameObject knightAnimationsPrefab;
  private Model.Knight knight;
  private Transform model;
  private bool helmOn = true;

  public KnightMesh mesh;

  public void Create(Model.Knight knight) {
    // A mesh left from an earlier Create means a model exists, and that model is destroyed first.
    if (mesh != null) {
      this.knight = null;
      mesh = null;
      Destroy(model.gameObject);
    }
    this.knight = knight;
    model = GetArmorModel();
    Utils.SetParent(model, transform);
  }

  public void Create(string career, int level) {
    Create(new Model.Knight(career, level));
  }

  public Transform GetKnight() {
    return model;
  }

  protected Transform GetArmorModel() {
    GameObject go = (GameObject)Instantiate(KnightMesh.GetPrefab());
    go.transform.localPosition = Vector3.zero;
    // The -12 on x mirrors the model while keeping it 12 times its prefab size.
    go.transform.localScale = new Vector3(-12, 12, 12);
    go.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
    go.animation.Stop();
    mesh = new KnightMesh(go.transform, knight);
    PutHelm(true);
    CopyAnimaitons(knightAnimationsPrefab.animation, go.animation);
    go.animation.Play("idle");
    go.animation["idle"].speed = Random.Range(0.9f, 1.1f);
    return go.transform;
  }

  protected void CopyAnimaitons(Animation src, Animation dst) {
    foreach(AnimationState state in src) {
      // Only clips the new model lacks are added; its own clips are kept.
      if (!dst[state.name]) {
        dst.AddClip(src[state.name].clip, state.name);
      }
    }
  }

  public void SetHead(KnightHead.FaceType face) {
    knight.face = face;
    mesh.UpdateHead(helmOn);
  }

  public void PutHelm(bool on) {
    helmOn = on;
    Model.Armor armor = knight.armors[(int)Model.Armor.Type.Helm];
    // The helm armor is drawn as removed when the helm is off or its level is 0.
    mesh.UpdateMaterial(armor, !on || armor.level == 0);
    mesh.UpdateHead(on);
  }
  
  public void RemoveArmor(Model.Armor.Type type) {
    mesh.UpdateMaterial(knight.armors[(int)type], true);
  }

  public void TryOnArmor(Model.Armor armor) {
    mesh.UpdateMaterial(armor, false);
  }
}
