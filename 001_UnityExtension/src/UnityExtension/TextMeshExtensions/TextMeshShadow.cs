namespace UnityExtension.TextMeshExtensions
{
    using UnityEngine;
    using UnityEngine.Rendering;

    /// <summary>
    /// Keeps a child "Shadow" TextMesh copying this text, drawn with an offset and its own color.
    /// It also runs in the editor.
    /// </summary>
    [ExecuteInEditMode]
    public class TextMeshShadow : MonoBehaviour
    {
        #region Fields

        [HideInInspector]
        public bool IsClone = false;

        public Vector3 Offset;

        private TextMesh textMesh;

        private MeshRenderer meshRenderer;

        public Color Color;

        private GameObject shadow;

        #endregion

        #region Properties

        public MeshRenderer MeshRenderer
        {
            get
            {
                if (meshRenderer == null)
                {
                    this.meshRenderer = this.GetComponent<MeshRenderer>();
                }
                return meshRenderer;
            }

            set
            {
                this.meshRenderer = value;
            }
        }

        public TextMesh TextMesh
        {
            get
            {
                if (textMesh == null)
                {
                    this.textMesh = this.GetComponent<TextMesh>();
                }
                return textMesh;
            }

            set
            {
                this.textMesh = value;
            }
        }
        #endregion

        #region Public Methods and Operators

        public void Start()
        {
            this.UpdateTextMesh();
        }

        public void OnValidate()
        {
            this.UpdateTextMesh();
        }

        private void UpdateTextMesh()
        {
            // The shadow child does not have this component, so IsClone is never set here; it only
            // guards a clone, for example from Instantiate, from making its own shadow.
            if (this.IsClone)
            {
                return;
            }

            // Only the reference field checks for an existing shadow. A new copy of this object
            // can get a second Shadow child next to the copied one.
            if (this.shadow == null)
            {
                this.shadow = new GameObject("Shadow", new[] { typeof(TextMesh) });
                this.shadow.transform.SetParent(transform);


                // The shadow is a child, so copying the parent scale makes the scale count twice.
                this.shadow.transform.localScale = transform.localScale;

                var shadowMesh = this.shadow.GetComponent<MeshRenderer>();
                // Taking MeshRenderer.material creates an instance of the material, which leaks in
                // edit mode.
                shadowMesh.material = new Material(MeshRenderer.material);
                shadowMesh.shadowCastingMode = ShadowCastingMode.Off;
                shadowMesh.receiveShadows = false;                
            }

            var renderer = this.shadow.GetComponent<MeshRenderer>();
            // The sorting order is not copied, so how the shadow and the text are drawn against
            // each other depends on their order in the layer.
            renderer.sortingLayerID = MeshRenderer.sortingLayerID;
            renderer.sortingLayerName = MeshRenderer.sortingLayerName;

            this.shadow.transform.localPosition = this.Offset;

            var text = this.shadow.GetComponent<TextMesh>();
            text.color = this.Color;

            text.text = TextMesh.text;
            text.alignment = TextMesh.alignment;
            text.anchor = TextMesh.anchor;
            text.characterSize = TextMesh.characterSize;
            text.font = TextMesh.font;
            text.fontSize = TextMesh.fontSize;
            text.fontStyle = TextMesh.fontStyle;
            text.richText = TextMesh.richText;
            text.tabSize = TextMesh.tabSize;
            text.lineSpacing = TextMesh.lineSpacing;
            text.offsetZ = TextMesh.offsetZ;
        }
        #endregion
    }
}
