/*
 * Update keeps a pool of AI cars around the player: it tops the list up to maxAICount with random
 * models 40–250 units ahead, moves each car along z by direction × speed × the player's
 * speedFactor, and places any car more than 30 behind or 400 ahead again, 200–300 ahead. Crash and
 * near-pass tests run only while the game is INGAME and the car NORMAL, and a crash stops them for
 * the rest of that frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps AI cars ahead of the player and reports crashes and near passes by comparing positions
/// with the player's car. In a two-way run the lanes left of x = 0 are oncoming.
/// </summary>
public class TrafficController : MonoBehaviour {
    public GameObject[] aiCarModels;
    public int maxAICount = 8;
    public float[] lanes = { -5.25f, -1.75f, 1.75f, 5.25f };
    public float minSpeed = 40f;
    public float maxSpeed = 70f;
    public float carWidth = 1.8f;
    public float carLength = 4.5f;
    public float nearPassDistance = 4f;

    class AICar {
        public Transform transform;
        public float speed;
        public float direction;
        public bool hit;
        /// <summary>
        /// Player-relative z offset saved last frame; a change from positive to zero or below is
        /// what marks a pass.
        /// </summary>
        public float lastDistance;
    }
    List<AICar> cars = new List<AICar>();

    static TrafficController _instance;
    public static TrafficController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<TrafficController>(); return _instance; } }

    public void resetTraffic() {
        foreach (AICar ai in cars) Destroy(ai.transform.gameObject);
        cars.Clear();
    }

    void place(AICar ai, float z) {
        int lane = Random.Range(0, lanes.Length);
        // Only lanes left of x = 0 in a two-way run get direction -1 and a 180° yaw, e.g. lane
        // -5.25 drives toward the player.
        ai.direction = (ApplicationController.laneType == LaneType.TWO_WAY && lanes[lane] < 0) ? -1f : 1f;
        ai.speed = ApplicationController.gameType == GameType.FREE_RIDE ? GameController.instance.freeModeSpeed : Random.Range(minSpeed, maxSpeed);
        ai.hit = false;
        ai.transform.position = new Vector3(lanes[lane], 0f, z);
        ai.transform.rotation = Quaternion.Euler(0f, ai.direction > 0 ? 0f : 180f, 0f);
        ai.lastDistance = z - CarController.instance.transform.position.z;
    }

    void Update() {
        Vector3 car = CarController.instance.transform.position;
        while (cars.Count < maxAICount) {
            AICar ai = new AICar();
            ai.transform = (Instantiate(aiCarModels[Random.Range(0, aiCarModels.Length)]) as GameObject).transform;
            ai.transform.SetParent(transform, false);
            cars.Add(ai);
            place(ai, car.z + Random.Range(40f, 250f));
        }
        bool check = GameController.gameStatus == GameStatus.INGAME && GameController.carStatus == CarStatus.NORMAL;
        // Runs backwards so RemoveAt(i) does not skip a car.
        for (int i = cars.Count - 1; i >= 0; i--) {
            AICar ai = cars[i];
            Vector3 p = ai.transform.position;
            p.z += ai.direction * ai.speed * CarController.instance.speedFactor * Time.deltaTime;
            ai.transform.position = p;
            float dx = p.x - car.x, dz = p.z - car.z;
            if (check && !ai.hit) {
                if (Mathf.Abs(dx) < carWidth && Mathf.Abs(dz) < carLength) {
                    ai.hit = true;
                    check = false;
                    GameController.instance.playCrashParticleAtPos((p + car) / 2f);
                    GameController.instance.playerMadeCrash();
                } else if (ai.lastDistance > 0 && dz <= 0 && Mathf.Abs(dx) < nearPassDistance) {
                    GameController.playerMadeNearPass(Mathf.Sign(dx));
                }
            }
            // Updated even while checks are off, so a pass made then is not counted later.
            ai.lastDistance = dz;
            if (dz < -30f || dz > 400f) {
                // Cars beyond maxAICount, e.g. after it is lowered, are destroyed instead of
                // reused.
                if (cars.Count > maxAICount) {
                    Destroy(ai.transform.gameObject);
                    cars.RemoveAt(i);
                } else {
                    place(ai, car.z + Random.Range(200f, 300f));
                }
            }
        }
    }
}
