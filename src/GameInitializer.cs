/*
 * Runs once at boot: sets the frame rate and animation step, instantiates each listed prefab,
 * requests the first scene, then destroys itself.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour
{
    public Game.Scene FirstScene;

    public GameObject[] Objects;

    private void Awake()
    {
        Application.targetFrameRate = Game.FPS;

        EL_FrameAnimation.SetTimeStep(Game.SPF);

        // コアシステムの登録.
        foreach (GameObject lObject in Objects)
        {
            if (lObject == null)
            {
                continue;
            }

            GameObject lInstance = (GameObject)Instantiate(lObject);
            // Copying the prefab's name drops the "(Clone)" suffix that Instantiate adds.
            lInstance.name = lObject.name;
        }
    }

    private void Start()
    {
        // 初期シーン要求のリクエスト.
        SceneManager.RequestScene(FirstScene, true);

        // 自分自身はもう不要.
        Destroy(gameObject);
    }
}
