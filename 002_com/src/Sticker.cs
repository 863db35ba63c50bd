/*
 * A mesh sticker that registers with the shared StickerPacker while enabled and gets back a
 * material and, when atlased, a UV sub-rectangle. Changing Texture asks the packer to rebuild. UVs
 * are always remapped from the mesh captured in Start, so repeated packs do not compound.
 */
using System;
using Runtime;
using UnityEngine;

public class Sticker : MonoBehaviour {
  [SerializeField] private Texture2D _Texture;

  private MeshFilter Filter;
  private MeshRenderer Renderer;
  private Mesh OriginalMesh;

  private bool _Subscribed;

  public Sticker() { }

  public bool Subscribed
  {
    get { return this._Subscribed; }
  }

  public Texture2D Texture {
    get {
      return this._Texture;
    }

    set {
      if (this._Texture != value) {
        this._Texture = value;

        if (this._Subscribed) {
          Singleton<StickerPacker>.Instance.RequestRepack();
        } else {
          // If not yet subscribed, subscribing triggers the repack by itself.
          Singleton<StickerPacker>.Instance.Subscribe(this);
        }
      }
    }
  }

  void Start() {
    if (Filter == null) {
      Filter = GetComponent<MeshFilter>();
    }

    if (Filter) {
      OriginalMesh = Filter.sharedMesh;
    }

    if (Renderer == null) {
      Renderer = GetComponent<MeshRenderer>();
    }
  }

  void OnEnable() {
    Singleton<StickerPacker>.Instance.Subscribe(this);
    this._Subscribed = true;
  }

  void OnDisable() {
    Singleton<StickerPacker>.Instance.Unsubscribe(this);
    this._Subscribed = false;
  }

  public void Set(Material material, Rect uvs) {
    if (Filter && Renderer) {
      this.SetUVs(uvs);
      Renderer.sharedMaterial = material;
    }
  }

  public void Set(Material material) {
    if (Filter && Renderer) {
      // Restores the unmodified mesh because the whole texture belongs to this sticker.
      Filter.mesh = this.OriginalMesh;
      Renderer.sharedMaterial = material;
    }
  }

  private void SetUVs(Rect uvs) {
    int count = this.OriginalMesh.vertexCount;
    Vector2[] uv = this.OriginalMesh.uv;

    for (int i = 0; i < count; i++) {
      Vector2 coord = uv[i];
      // Example: with a rect at (0.5, 0) of size 0.5 by 0.5, vertex UV (1, 1) maps to (1, 0.5).
      coord.x = uvs.xMin + coord.x * uvs.width;
      coord.y = uvs.yMin + coord.y * uvs.height;
      uv[i] = coord;
    }

    this.Filter.mesh.uv = uv;
  }
}
