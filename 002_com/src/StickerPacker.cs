/*
 * Singleton that gathers the distinct textures of all subscribed stickers into one shared
 * material, packing them into an atlas when there are two or more. Subscribe and texture changes
 * call RequestRepack, which starts the Pack coroutine unless one is already running. Because the
 * flag is set before the end-of-frame wait, requests made in the same frame are served by one
 * pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Runtime;
using UnityEngine;

public class StickerPacker : Singleton<StickerPacker> {
  private static readonly int MaxAtlasSize = 1024;
  private static readonly int Padding;

  private static readonly string StickerShader = "Unlit/Transparent";

  private Texture2D _Atlas;
  private bool OwnsAtlas = false;
  private Material AtlasMaterial;

  private bool PackingTextures = false;

  public StickerPacker() {
  }

  private List<Sticker> _Subscribers = new List<Sticker>();
  public List<Sticker> Subscribers
  {
    get { return this._Subscribers; }
  }

  public Texture2D Atlas
  {
    get { return this._Atlas; }
  }

  override public void OnSingletonCreate() {
    var shader = Shader.Find (StickerShader);
    this.AtlasMaterial = new Material (shader);
  }

  public void Subscribe(Sticker sticker) {
    if (!this._Subscribers.Contains(sticker)) {
      this._Subscribers.Add(sticker);
      this.RequestRepack();
    }
  }

  public void Unsubscribe(Sticker sticker) {
    this._Subscribers.Remove(sticker);
  }

  public void RequestRepack() {
    if (!this.PackingTextures) {
      this.StartCoroutine(this.Pack());
    }
  }

  private IEnumerator Pack() {
    this.PackingTextures = true;
    yield return new WaitForEndOfFrame();

    List<Texture2D> textures = new List<Texture2D>();
    for (int i = 0; i < this._Subscribers.Count; i++) {
      var texture = this._Subscribers[i].Texture;
      if (!textures.Contains(texture)) {
        textures.Add(texture);
      }
    }

    // Only an atlas this class created is destroyed; a sticker's own texture used directly as the
    // atlas is left alone.
    if (textures.Count > 0 && this.OwnsAtlas && this._Atlas != null) {
      UnityEngine.Object.Destroy(this._Atlas);
      this.OwnsAtlas = false;
    }

    Rect[] uvs = null;
    if (textures.Count == 1) {
      this._Atlas = textures[0];
      // Empty because a single texture keeps the stickers' original UVs.
      uvs = new Rect[0];
    } else if (textures.Count > 1) {
      this._Atlas = new Texture2D(StickerPacker.MaxAtlasSize / 2, StickerPacker.MaxAtlasSize / 2, TextureFormat.ARGB32, true);
      this.OwnsAtlas = true;
      // PackTextures returns one UV rect per input, in the same order as textures, which the
      // IndexOf lookup below relies on.
      uvs = this._Atlas.PackTextures(textures.ToArray(), StickerPacker.Padding, StickerPacker.MaxAtlasSize);
      this._Atlas.Compress(true);
    }

    // With no textures, the previous atlas stays assigned.
    this.AtlasMaterial.mainTexture = this._Atlas;

    for (int i = 0; i < this._Subscribers.Count; i++) {
      var sticker = this._Subscribers[i];
      var texture = sticker.Texture;

      if (textures.Count == 1) {
        sticker.Set(this.AtlasMaterial);
      } else {
        int index = textures.IndexOf(texture);
        sticker.Set(this.AtlasMaterial, uvs[index]);
      }
    }

    this.PackingTextures = false;
  }
}
