/*
 * Builds an endless road out of three road and three ground segments. Start places copies of the
 * scene's road and ground in a row along z and scatters random trees and bushes beside each
 * ground. Each LateUpdate moves the segment the player has left behind to the front, and each
 * physics step ends the run through DeathAction when the player falls too far back.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneVik;
using CyneVik.GameConstructor;

[System.Serializable]
public class WightPrefab {
    public GameObject prefab;
    public int widht;
}

public class LevelGeneratorScript : MonoBehaviour {

    public GameObject road;
    private GameObject ground;

    private List<GameObject> listRoads;
    private List<GameObject> listGrounds;

    private float lengthRoad;
    private float widthRoad;

    private float lengthGround;

    private float propsOffsetFromRoad = 1f;
    private float propsWidthSide = 20f;

    public Vector2 treesCount = new Vector2(5, 15);
    public Vector2 bushesCount = new Vector2(5, 15);

    private void Awake() {
        // Requires an object named Level3 with a child whose name starts with Ground_, which
        // serves as the ground template.
        Transform levelTransform = GameObject.Find("Level3").transform;
        ground = MyUtils.FindByNameStarts(levelTransform, "Ground_").gameObject;
    }

    private void CloneRoadAndGround() {
        // Segment sizes come from the mesh collider bounds: z is the length and x is the width.
        lengthRoad = road.GetComponentInChildren<MeshCollider>().bounds.size.z;
        widthRoad = road.GetComponentInChildren<MeshCollider>().bounds.size.x;
        lengthGround = ground.GetComponent<MeshCollider>().bounds.size.z;

        int count = 3;
        listRoads = new List<GameObject>(count);
        listGrounds = new List<GameObject>(count);

        listRoads.Add(road);
        listGrounds.Add(ground);

        for (int i = 1; i < count; i++) {
            // Clones go to z = i × length, for example 50 and 100 for a length of 50, wherever the
            // original sits.
            GameObject clone = Instantiate(road, Vector3.forward * i * lengthRoad, Quaternion.identity);
            clone.transform.parent = road.transform.parent;
            listRoads.Add(clone);

            // Ground clones sit slightly below the road, at y -0.05.
            GameObject cloneGround = Instantiate(ground, new Vector3(0, -0.05f, i * lengthGround), Quaternion.identity);
            cloneGround.transform.parent = ground.transform.parent;
            listGrounds.Add(cloneGround);
        }
    }

    private void CreateProps(GameObject[] props, int count, Transform parentTransform, Vector3 minPosition, Vector3 maxPosition) {

        for (int i = 0; i < count; i++) {

            int index = Random.Range(0, props.Length);

            float offsetX = Random.Range(minPosition.x, maxPosition.x);
            float offsetZ = Random.Range(minPosition.z, maxPosition.z);

            GameObject clone = Instantiate(props[index]);
            clone.transform.position = new Vector3(offsetX, 0, offsetZ);
            // Gives a whole-degree yaw from 0 to 359, because Random.Range with ints excludes the
            // maximum.
            clone.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            // Parenting the prop to the ground makes it move along when the segment is recycled.
            clone.transform.parent = parentTransform;
        }
    }

    // Use this for initialization
    void Start() {

        CloneRoadAndGround();

        for (int i = 0; i < listGrounds.Count; i++) {
            // j = -1 is the left side and j = 1 the right side.
            for (int j = -1; j <= 1; j += 2) {
                Transform currentGroundTransform = listGrounds[i].transform;

                // Props fill a band beside the road: with a road width of 10, the right band runs
                // from x 6 to 26 relative to the ground and the left band from -6 to -26, while z
                // covers the whole ground length.
                Vector3 minPosition = new Vector3(
                    currentGroundTransform.position.x + j * (propsOffsetFromRoad + widthRoad * 0.5f),
                    0,
                    currentGroundTransform.position.z - lengthGround * 0.5f
                );

                Vector3 maxPosition = new Vector3(
                    currentGroundTransform.position.x + j * (propsOffsetFromRoad + widthRoad * 0.5f + propsWidthSide),
                    0,
                    currentGroundTransform.position.z + lengthGround * 0.5f
                );

                CreateProps(GameConstructor.Instance.bushes, Utils.RandInt(bushesCount), listGrounds[i].transform, minPosition, maxPosition);
                CreateProps(GameConstructor.Instance.trees, Utils.RandInt(treesCount), listGrounds[i].transform, minPosition, maxPosition);
            }
        }
    }

    void LateUpdate() {
        MoveGameWorld();
    }

    private void FixedUpdate() {
        CheckPlayerBounds();
    }

    private void MoveGameWorld() {

        // Copy player pos
        Vector3 playerPosition = GameplayScript.Instance.player.transform.position;
        // Heights are dropped so only horizontal distance counts.
        playerPosition.y = 0;

        Vector3 firstRoadPosition = listRoads[0].transform.position;
        firstRoadPosition.y = 0;

        // Move roads
        if (Vector3.Distance(playerPosition, firstRoadPosition) > lengthRoad) {
            // With three segments, after the swap index 1 holds the former front road, so the
            // recycled one lands one length ahead of it. Example: roads at 0, 50 and 100 with the
            // player more than 50 from the first road, so that road moves to 150.
            listRoads.Add(listRoads[0]);
            listRoads.RemoveAt(0);

            // Set position last road equal position before road
            listRoads[listRoads.Count - 1].transform.position = listRoads[1].transform.position + Vector3.forward * lengthRoad;

            // Move grounds
            listGrounds.Add(listGrounds[0]);
            listGrounds.RemoveAt(0);

            // Set position last ground equal position before ground
            listGrounds[listGrounds.Count - 1].transform.position = listGrounds[1].transform.position + Vector3.forward * lengthGround;
        }
    }

    private void CheckPlayerBounds() {
        // Destroy check player
        if (GameplayScript.Instance.player.transform.position.z < listRoads[0].transform.position.z - lengthGround * 0.2f) {
            // Fires when the player is more than 0.2 ground lengths behind the rearmost road, for
            // example 10 units for a length of 50.
            GameplayScript.Instance.DeathAction();
        }
    }
}
