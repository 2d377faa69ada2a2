/*
 * Checks the shared library components with one scenario per test: property binding, object
 * pooling, sorting-layer control, texture shape marking, text-mesh shadows and UI motion.
 * Components are mostly added to an inactive GameObject, configured and then activated, so their
 * start-up logic sees the finished configuration. Host.Step advances frames where a result depends
 * on per-frame updates. Score is a small notifying source used by the binding test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UnityExtension.LayerExtensions;
using Assets.Scripts.UnityExtension.UI.Positioning;
using GameLibrary.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityExtension.Binding;
using UnityExtension.Components;
using UnityExtension.LayerExtensions;
using UnityExtension.ObjectPooling;
using UnityExtension.TextMeshExtensions;
using UnityExtension.UI.Animation;
using UnityExtension.UI.Positioning;
using UnityExtension.UI.TextureExtension;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>L6 to L11: binding, pooling, layers, textures, text shadow and UI motion.</summary>
    public class LibraryTests : GameTest
    {
        /// <summary>
        /// Points raises a change notification on every set, while Bonus is a plain field with
        /// none, so the binding test covers both a property source and a field source.
        /// </summary>
        public class Score : NotifyPropertyComponent
        {
            private int points;
            public float Bonus;

            public int Points
            {
                get { return points; }
                set { points = value; NotifyPorpertyChanged("Points"); }
            }
        }

        [Fact]
        public void BindingsCopyTheSourceToTheViewOnEachChangeAndBack()
        {
            var view = Add<Text>("View");
            var source = view.gameObject.AddComponent<Score>();
            // The binding is configured while the object is inactive; the view shows "0" only
            // after reactivation, so the first source-to-view copy happens on activation.
            view.gameObject.SetActive(false);
            var binding = view.gameObject.AddComponent<LinkedPropertyBinding>();
            binding.DataContext = source;
            binding.ViewDataContext = view;
            // Lower-case "points" and upper-case "TEXT" still resolve, so property names are
            // matched without regard to case.
            binding.PropertyName = "points";
            binding.ViewPropertyName = "TEXT";
            view.gameObject.SetActive(true);
            Assert.Equal("0", view.text);
            source.Points = 12;
            Assert.Equal("12", view.text);
            // ViewToSourceUpdate converts the view text "7" back into the int property.
            view.text = "7";
            binding.ViewToSourceUpdate();
            Assert.Equal(7, source.Points);

            var field = view.gameObject.AddComponent<PropertyBinding>();
            field.DataContext = source;
            field.ViewDataContext = view;
            field.PropertyName = "Bonus";
            // The float field Bonus cannot be converted to the view's color, so Bind throws
            // InvalidCastException.
            field.ViewPropertyName = "color";
            Assert.Throws<InvalidCastException>(() => field.Bind());

            var translation = new Translation();
            var changes = new List<string>();
            System.ComponentModel.PropertyChangedEventHandler handler = (sender, e) => changes.Add(e.PropertyName);
            translation.PropertyChanged += handler;
            translation.Tranlsation = "a";
            // Only the change made while the handler was attached is recorded, and the event
            // carries the property name "Tranlsation" as spelled.
            translation.PropertyChanged -= handler;
            translation.Tranlsation = "b";
            Assert.Equal(new[] { "Tranlsation" }, changes);
        }

        [Fact]
        public void ThePoolPreloadsHandsOutFreeObjectsAndGrowsWhenAllowed()
        {
            var pooler = new GameObject("Pool");
            // Preloading runs on activation, yet no ParticleSystem is found afterwards, so the two
            // preloaded objects stay inactive until they are handed out.
            pooler.SetActive(false);
            var pool = pooler.AddComponent<UnityObjectPooler>();
            pool.PrefabConfiguration = new List<PooledObjectConfiguration> { new PooledObjectConfiguration { Name = "Heart Particle System", NumberOfPrefabsToLoadOnStart = 2 } };
            pool.SharedObjects.Add(new SharedObject { Tag = "Music", GameObject = pooler });
            pooler.SetActive(true);
            Assert.Same(pool, UnityObjectPooler.Instance);
            Assert.Single(pool.PooledObjectGroups);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<ParticleSystem>());

            // Get matches the configured name without regard to case and activates each object it
            // returns, giving two distinct objects for the two preloaded ones.
            var first = pool.Get("heart particle system");
            var second = pool.Get("Heart Particle System");
            Assert.True(first.activeSelf && second.activeSelf && first != second);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Length);
            // A third request finds no free object, so the group grows. With GrowPooledObjects off
            // and all three objects in use, Get returns null.
            var third = pool.Get("Heart Particle System");
            Assert.NotNull(third);
            pool.PooledObjectGroups[0].GrowPooledObjects = false;
            Assert.Null(pool.Get("Heart Particle System"));
            // Deactivating an object frees it, so GetPooledObject hands back that same instance.
            second.SetActive(false);
            Assert.Same(second, pool.PooledObjectGroups[0].GetPooledObject());

            Assert.Same(pooler, pool.GetSharedObject("Music"));
            // Unlike pooled names, shared object tags are matched case-sensitively.
            Assert.Null(pool.GetSharedObject("music"));
        }

        [Fact]
        public void LayerControllersSortTheirGroupsAndChangeLayers()
        {
            var parent = new GameObject("Parent");
            var controllers = new List<LayerController>();
            for (var i = 0; i < 2; i++)
            {
                var item = new GameObject("Item " + i, typeof(SpriteRenderer), typeof(ParticleSystem));
                item.transform.SetParent(parent.transform);
                var controller = item.AddComponent<LayerController>();
                // Each controller has two groups. The first holds the item itself plus a null
                // entry that must be tolerated; the second holds a separate TextMesh.
                controller.LayerGroups = new[] { new LayerGroup { GameObjects = new[] { item, null } }, new LayerGroup { GameObjects = new[] { new GameObject("Text", typeof(TextMesh)) } } };
                controllers.Add(controller);
            }
            parent.AddComponent<AutoLayerChilds>();
            Host.Step();
            // After one frame, AutoLayerChilds has ordered the children: the first sprite gets
            // order 1, the second gets 4, and the second controller's text group gets 5.
            Assert.Equal(new[] { 1, 4 }, controllers.Select(x => x.GetComponent<SpriteRenderer>().sortingOrder));
            Assert.Equal(5, controllers[1].LayerGroups[1].GameObjects[0].GetComponent<MeshRenderer>().sortingOrder);

            var changer = parent.AddComponent<LayerChanger>();
            changer.LayerController = controllers[0];
            changer.LayerIdToGoTo = 4;
            // Layer id 4 resolves to the "Foreground" sorting layer, and BringToOldLayer restores
            // the cached "Default".
            changer.BringToForegroundAndCacheOldLayer();
            Assert.Equal("Foreground", controllers[0].GetComponent<SpriteRenderer>().sortingLayerName);
            changer.BringToOldLayer();
            Assert.Equal("Default", controllers[0].GetComponent<SpriteRenderer>().sortingLayerName);
            // The argument indexes LayerHelper.GetSortingLayerNames and is applied to the text
            // group as well as the first group.
            controllers[1].BringToForegroundAndCacheOldLayer(5);
            Assert.Equal(LayerHelper.GetSortingLayerNames()[5], controllers[1].LayerGroups[1].GameObjects[0].GetComponent<MeshRenderer>().sortingLayerName);
            controllers[1].BringToOldLayer();
            Assert.Equal(0, controllers[1].SortingLayerID);

            var adjustment = controllers[0].gameObject.AddComponent<LayerAdjustment>();
            // Each LayerAdjustment setter reaches the sprite renderer immediately, with no frame
            // step in between.
            adjustment.OrderInLayer = 9;
            adjustment.SortingLayerID = 3;
            Assert.Equal(9, controllers[0].GetComponent<SpriteRenderer>().sortingOrder);
            Assert.Equal(3, controllers[0].GetComponent<SpriteRenderer>().sortingLayerID);
        }

        [Fact]
        public void TextureShapesMarkTheVisiblePixelsAndTheirOutlineOnACopy()
        {
            var texture = new Texture2D(4, 3);
            texture.SetPixel(1, 1, Color.white);
            // One white pixel on a 4 by 3 texture passes the 0.5 threshold. The red mark appears
            // only on the returned preview, and the source pixel stays white.
            var marked = TextureEditer.MarkNonTransparentPixels(0.5f, Color.red, texture);
            Assert.Equal(Color.red, marked.PreviewTexture.GetPixel(1, 1));
            Assert.Equal(Color.white, texture.GetPixel(1, 1));
            Assert.True(marked.ShapeInformation.GetPixelInformation(1, 1).Visibile);
            Assert.Equal(1, marked.ShapeInformation.ShapeInformationRows.SelectMany(x => x.PixelInformations).Count(x => x.Visibile));

            // A one-pixel outline around (1, 1) covers the 3 by 3 block from (0, 0) to (2, 2)
            // minus its centre, which gives the 8 visible pixels; column 3 stays outside.
            var outline = TextureEditer.DrawOutline(1, 0.5f, Color.gray, texture);
            var visible = outline.ShapeInformation.ShapeInformationRows.SelectMany(x => x.PixelInformations).Where(x => x.Visibile).Select(x => x.Vector2).ToList();
            Assert.Equal(8, visible.Count);
            Assert.DoesNotContain(new Vector2(1, 1), visible);
            Assert.DoesNotContain(new Vector2(3, 1), visible);
            Assert.Equal(Color.gray, outline.PreviewTexture.GetPixel(0, 0));
            // Row 3 is past the last row of a texture 3 pixels high, so the lookup returns null.
            Assert.Null(outline.ShapeInformation.GetPixelInformation(0, 3));
        }

        [Fact]
        public void ATextMeshGetsOneShadowChildCopyingItsText()
        {
            var text = new GameObject("Title", typeof(TextMesh));
            // The text is configured while inactive; after activation and one frame, the shadow
            // holds the final text, size and sorting layer.
            text.SetActive(false);
            text.GetComponent<TextMesh>().text = "Hello";
            text.GetComponent<TextMesh>().fontSize = 30;
            text.GetComponent<MeshRenderer>().sortingLayerName = "UI Layer";
            var shadow = text.AddComponent<TextMeshShadow>();
            shadow.Offset = new Vector3(0.1f, -0.1f);
            shadow.Color = Color.black;
            text.transform.localScale = new Vector3(2, 2, 1);
            text.SetActive(true);
            Host.Step();
            var child = text.transform.GetChild(0);
            Assert.Equal("Shadow", child.gameObject.name);
            Assert.Equal("Hello", child.GetComponent<TextMesh>().text);
            Assert.Equal(30, child.GetComponent<TextMesh>().fontSize);
            Assert.Equal(Color.black, child.GetComponent<TextMesh>().color);
            Assert.Equal("UI Layer", child.GetComponent<MeshRenderer>().sortingLayerName);
            Assert.Equal(shadow.Offset, child.localPosition);
            Assert.Equal(1, text.transform.childCount);
            // The shadow's world scale equals the parent's (2, 2, 1), so the shadow adds no
            // scaling of its own.
            Assert.Equal(text.transform.lossyScale, child.lossyScale);
            // Instantiate copies the object together with its Shadow child, and the copy still has
            // one child after a frame, so no second shadow is added.
            var copy = UnityEngine.Object.Instantiate(text);
            Host.Step();
            Assert.Equal(1, copy.transform.childCount);

            var clone = new GameObject("Clone", typeof(TextMesh)).AddComponent<TextMeshShadow>();
            // A shadow marked IsClone creates no child.
            clone.IsClone = true;
            Host.Step();
            Assert.Equal(0, clone.transform.childCount);
        }

        [Fact]
        public void UiMotionMovesOverItsTimeAndFollowsThePointer()
        {
            var mover = Add<MoveFixedTime>("Panel");
            var finished = new List<Guid>();
            mover.FinishedMoving = finished.Add;
            // A one-second move to (10, 0) is about halfway, at x 5, after 25 steps.
            var first = mover.MoveToPosition(new Vector3(10, 0), 1);
            Host.Step(25);
            Assert.Equal(5, mover.transform.localPosition.x, 1);
            // Starting a new move reports the interrupted move's Guid to FinishedMoving at once.
            // This move ends at its target (0, 10) plus the offset (1, 0).
            var second = mover.MoveToPosition(new Vector3(0, 10), 0.2f, new Vector3(1, 0));
            Assert.Equal(new[] { first }, finished);
            Host.Step(11);
            Assert.Equal(new Vector3(1, 10), mover.transform.localPosition);
            // ClearOffset removes the x offset over 0.2 seconds while y holds at 10. Once no
            // offset is left, it returns Guid.Empty.
            var third = mover.ClearOffset(0.2f);
            Host.Step();
            Assert.Equal(10, mover.transform.localPosition.y);
            Host.Step(10);
            Assert.Equal(new Vector3(0, 10), mover.transform.localPosition);
            Assert.Equal(new[] { first, second, third }, finished);
            Assert.Equal(Guid.Empty, mover.ClearOffset(0.2f));

            new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
            var canvas = Add<Canvas>("Canvas");
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            var follow = Add<FollowMouse>("Cursor");
            follow.transform.SetParent(canvas.transform);
            // A pointer 192 pixels right of (540, 960) places the cursor at world (1, 0, 100).
            Host.SetPointer(new Vector3(540 + 192, 960));
            Host.Step();
            Assert.Equal(new Vector3(1, 0, 100), follow.transform.position);
            // MoveIntoView is checked on its own as a static helper; for these inputs it returns
            // (10, 1870).
            Assert.Equal(new Vector2(10, 1920 - 50), PositionHelper.MoveIntoView(-10, 1850, 40, 1970, new Vector2(0, 1920)));
        }
    }
}
