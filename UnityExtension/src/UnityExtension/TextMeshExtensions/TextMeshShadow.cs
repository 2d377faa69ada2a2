/*
 * Runs in the editor too and keeps a child "Shadow" TextMesh that copies the main TextMesh's text
 * and style, drawn in its own color at an offset. The copy is made or refreshed on Start and
 * whenever an inspector value changes; text changed later at run time is not copied until one of
 * those runs again.
 */
namespace UnityExtension.TextMeshExtensions
{
    using UnityEngine;
    using UnityEngine.Rendering;

    [ExecuteInEditMode]
    public class TextMeshShadow : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// When set, UpdateTextMesh returns at once, so no shadow is made or refreshed.
        /// </summary>
        [HideInInspector]
        public bool IsClone = false;

        /// <summary>
        /// Local position of the shadow under this object.
        /// </summary>
        public Vector3 Offset;

        private TextMesh textMesh;

        private MeshRenderer meshRenderer;

        public Color Color;

        [SerializeField, HideInInspector]
        private GameObject shadow;

        #endregion

        #region Properties

        /// <summary>
        /// Both getters fetch the component on first use and keep it; the setters let a caller
        /// supply another one.
        /// </summary>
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
            if (this.IsClone)
            {
                return;
            }

            // The reference is serialized, so a copy of this object or a reloaded scene points at
            // its own Shadow child instead of making a second one.
            if (this.shadow == null)
            {
                // TextMesh needs a MeshRenderer, so Unity adds one to the new object, which the
                // lookup below depends on.
                this.shadow = new GameObject("Shadow", new[] { typeof(TextMesh) });
                this.shadow.transform.SetParent(transform);


                // The shadow is a child, so it takes the parent's scale at a local scale of one.
                this.shadow.transform.localScale = Vector3.one;

                var shadowMesh = this.shadow.GetComponent<MeshRenderer>();
                // The shared material, so no instance of it is made that would leak in edit mode.
                shadowMesh.material = new Material(MeshRenderer.sharedMaterial);
                shadowMesh.shadowCastingMode = ShadowCastingMode.Off;
                shadowMesh.receiveShadows = false;                
            }

            // The sorting layer is copied on every refresh, so a layer change on the text reaches
            // the shadow.
            var renderer = this.shadow.GetComponent<MeshRenderer>();
            renderer.sortingLayerID = MeshRenderer.sortingLayerID;
            renderer.sortingLayerName = MeshRenderer.sortingLayerName;

            this.shadow.transform.localPosition = this.Offset;

            var text = this.shadow.GetComponent<TextMesh>();
            // The shadow keeps its own Color; every other copied property follows the main
            // TextMesh.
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
