// Stand-in of the Unity player: the objects of the game's start scene, built as the scene file would hold them.
using PathologicalGames;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start scene: the cameras, the UI root with IcUIManager, the pools the game spawns texts from, and the world
    /// object with CGameWorld and the components its Awake and Init look up on it, and the arena tower's view.
    /// </summary>
    public static class StartScene
    {
        public static CGameWorld Build()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.AddComponent<UIRoot>();
            GameObject uiCamera = new GameObject("Camera");
            uiCamera.transform.parent = uiRoot.transform;
            uiCamera.AddComponent<Camera>();
            uiCamera.AddComponent<UICamera>();
            IcUIManager uiManager = uiRoot.AddComponent<IcUIManager>();

            foreach (string pool in new[] { "Damage", "ScreenText", IcUIText.poolName })
            {
                new GameObject(pool).AddComponent<SpawnPool>();
            }

            // The components CGameWorld.Awake gets from its own object come before it.
            GameObject world = new GameObject("GameWorld");
            world.AddComponent<IcCoroutineManager>();
            world.AddComponent<IcResources>();
            world.AddComponent<IcCameraManager>();
            world.AddComponent<IcGestureHandler>();
            world.AddComponent<IcGameHandler>();
            CGameWorld app = world.AddComponent<CGameWorld>();
            app.m_uiManager = uiManager;
            app.m_sceneManager = world.AddComponent<IcSceneManager>();
            app.m_debugGizmos = world.AddComponent<IcDebugGizmos>();

            // The arena tower's view: its stairs scene under a map root, seen through its own camera; shown only
            // while the tower window is open.
            GameObject tower = new GameObject("ArenaTower");
            IcArenaTower arenaTower = tower.AddComponent<IcArenaTower>();
            arenaTower.mapRoot = new GameObject("MapRoot");
            arenaTower.mapRoot.transform.parent = tower.transform;
            arenaTower.mapRoot.AddComponent<CStairsCen>();
            GameObject towerCamera = new GameObject("Camera");
            towerCamera.transform.parent = tower.transform;
            arenaTower.m_Camera = towerCamera.AddComponent<Camera>();
            towerCamera.SetActive(false);
            tower.SetActive(false);
            return app;
        }
    }
}
