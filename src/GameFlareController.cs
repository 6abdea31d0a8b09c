/*
 * Each entry pairs a container with a flare copy from one prefab, made by prepare, which must run
 * before toggle or Update touch the flares. toggle shows or hides all flare renderers, and while
 * on, Update places each flare 0.45 units from its container toward the main camera and turns it
 * to follow the camera's rotation.
 */
using UnityEngine;

[System.Serializable]
public class GameStopFlare
{
    public Transform container;
    public Transform flare;
}

public class GameFlareController : MonoBehaviour
{
    public GameStopFlare[] flares;
    public GameObject flarePrefab;

    private bool _isOn = false;

    public void prepare()
    {
        for (int i = 0; i < flares.Length; i ++)
        {
            GameObject flare = GameObject.Instantiate(flarePrefab) as GameObject;
            flares[i].flare = flare.transform;
            flare.transform.parent = flares[i].container;
        }
    }
    public void toggle(bool isOn)
    {
        _isOn = isOn;
        for (int i = 0; i < flares.Length; i ++)
        {
            flares[i].flare.GetComponent<MeshRenderer>().enabled = isOn;
        }
    }
    void Update()
    {
        if (_isOn)
        {
            for (int i = 0; i < flares.Length; i ++)
            {
                if (Camera.main == null)
                {
                    continue;
                }
                Vector3 direction = Camera.main.transform.position - flares[i].container.position;
                flares[i].flare.position = flares[i].container.position + direction.normalized * 0.45f;
                // The flare copies the camera's x and y angles with z negated.
                flares[i].flare.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, -Camera.main.transform.eulerAngles.z);
            }
        }
    }
}
