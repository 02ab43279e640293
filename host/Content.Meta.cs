// The meta world's part: the camera rig around World1's main camera, three nodes joined by arrows (the way to
// "NavNode_PathA(1)" locked until unlocked), a camera override trigger ahead of the home node, and the meta screen's
// back, hint and home-checkpoint buttons.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Host
{
    public static partial class Content
    {
        static partial void MenuScene_Meta(UIManager manager, GameObject ui)
        {
            UIScreen_Meta meta = manager.screen_meta;
            GameObject mg = meta.gameObject;
            meta.cameraBackBtn = Btn("BTN_CameraBack", mg, meta.OnCameraZoomBack);
            meta.mHintButton = Btn("BTN_Hint", mg, meta.BTN_Hint);
            meta.mHintPrefab = EngineLoop.BuildAsset(() => new GameObject("Hint"));
            meta.mBtnRoot = Child("Checkpoints", mg);
            UI_CheckpointButton home = Child("Checkpoint_Home", meta.mBtnRoot).AddComponent<UI_CheckpointButton>();
            home.mNodeName = "NavNode_Home";
            home.mBtn = Btn("BTN_Checkpoint", home.gameObject, home.onButton);
            meta.mCheckpoints.Add(home);
        }

        static partial void World1_Meta()
        {
            GameObject rig = Inactive("MetaWorldCamera", null);
            MetaWorldCamera meta = rig.AddComponent<MetaWorldCamera>();
            GameObject cam = GameObject.Find("Main Camera");
            cam.transform.SetParent(rig.transform, false);
            meta.myCamera = cam.GetComponent<Camera>();
            meta.colorOverlayManager = cam.AddComponent<ScreenFadeManager>();
            meta.colorOverlayManager.colorOverlay = cam.AddComponent<ColorOverlay>();
            meta.blurEffect = cam.AddComponent<PostProcessVolume>();
            meta.blurEffect.enabled = false;
            cam.AddComponent<CameraShake>();

            NavNode home = Node("NavNode_Home", new Vector3(0, 2, 0), true);
            NavNode lookout = Node("NavNode_Lookout", new Vector3(30, 2, 0), true);
            NavNode path = Node("NavNode_PathA(1)", new Vector3(-30, 2, 0), false);
            path.disableHomeCheckpoint = true;
            Material arrowMat = new Material((Shader)null);
            arrowMat.SetColor("_EmissionColor", Color.white);
            GameObject highlight = EngineLoop.BuildAsset(() => new GameObject("ArrowHighlight"));
            Connect(home, lookout, new Vector3(2, -1, 6), arrowMat, highlight);
            Connect(home, path, new Vector3(-2, -1, 6), arrowMat, highlight);
            Connect(lookout, home, new Vector3(-2, -1, 6), arrowMat, highlight);
            Connect(path, home, new Vector3(2, -1, 6), arrowMat, highlight);
            meta.targetNode = home;

            GameObject zoom = new GameObject("ZoomTrigger");
            zoom.transform.position = new Vector3(0, 2, 25);
            zoom.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            zoom.AddComponent<CameraOverrideTrigger>().showInventoryScreen = false;
            rig.SetActive(true);
        }

        static NavNode Node(string name, Vector3 position, bool unlocked)
        {
            GameObject go = new GameObject(name);
            go.transform.position = position;
            NavNode node = go.AddComponent<NavNode>();
            node.unlocked = unlocked;
            return node;
        }

        static void Connect(NavNode from, NavNode to, Vector3 localPosition, Material material, GameObject highlight)
        {
            GameObject go = Child("Arrow_" + to.name, from.gameObject);
            go.transform.localPosition = localPosition;
            go.AddComponent<BoxCollider>();
            MetaArrow arrow = go.AddComponent<MetaArrow>();
            arrow.arrowMesh = go.AddComponent<MeshRenderer>();
            arrow.arrowMesh.sharedMaterial = material;
            arrow.highlightObjectPrefab = highlight;
            from.connections.Add(new NavNodeConnection { targetNode = to, arrow = arrow });
        }
    }
}
