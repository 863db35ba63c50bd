using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Graphic that draws nothing: OnPopulateMesh clears the mesh, so it can take raycasts without
/// any visible geometry.
/// </summary>
public class RayCatcher : Graphic
{

      #region Public Methods

      /// <summary>
      /// Material is never dirtied.
      /// </summary>

      public override void SetMaterialDirty ()
      {
      }

      /// <summary>
      /// Vertices are never dirtied.
      /// </summary>

      public override void SetVerticesDirty ()
      {
      }

      /// <summary>
      /// When the vertices are populated, clear out everything.
      /// </summary>

      protected override void OnPopulateMesh (VertexHelper vh)
      {
            vh.Clear ();
      }
      #endregion
}
