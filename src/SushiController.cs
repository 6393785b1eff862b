/*
 * Holds the sushi rolls, each an array of 2D rigidbody chunks, and scatters them on failure: every
 * chunk is unparented, switched to physics simulation, pushed by a force computed from its roll
 * and chunk index, and spun against the push direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class SushiController : MonoBehaviour {

    public Color sushiColor1;
    public Color sushiColor2;
    public Color sushiColor3;

    [SerializeField] private List<SushiRoll> sushiSet;

    [SerializeField] private SpriteRenderer[] shadows;

    [SerializeField] private float baseFailForce = 200f;

    [SerializeField] private float sushiSetExtraFailForce = 20f;

    [SerializeField] private float sushiChunkExtraFailForce = 5f;

    public List<SushiRoll> SushiSet => sushiSet;

    public void AddFailVelocity(float horizontalDirection) {
        for (int i = 0; i < SushiSet.Count; i++) {
            for (int j = 0; j < SushiSet[i].SushiChunks.Length; j++) {
                SushiSet[i].SushiChunks[j].transform.parent = null;
                SushiSet[i].SushiChunks[j].simulated = true;
                SushiSet[i].SushiChunks[j].AddForce(CalculateFailForce(i, j, horizontalDirection));
                // Random.Range with ints yields 1 or 2, so the torque is minus the direction times
                // 200 or 400.
                SushiSet[i].SushiChunks[j].AddTorque(-horizontalDirection * Random.Range(1, 3) * 200f);
            }
        }
    }

    /// <summary>
    /// Force grows with both indices: roll 0, chunk 0, direction 1 gives 220 + 5 = 225 sideways and
    /// 2 × 220 = 440 upward; the direction only flips x.
    /// </summary>
    public Vector2 CalculateFailForce(int sushiSetIndex, int sushiChunkIndex, float horizontalDirection) {
        var sushiSetPower = baseFailForce + ((sushiSetIndex + 1) * sushiSetExtraFailForce);
        var sushiChunkPower = (sushiChunkIndex + 1) * sushiChunkExtraFailForce;

        var xPower = horizontalDirection * (sushiSetPower + sushiChunkPower);

        var yPower = 2 * sushiSetPower;

        return new Vector2(xPower, yPower);
    }
}

[System.Serializable]
public class SushiRoll {
    [SerializeField] private Rigidbody2D[] sushiChunks;

    public Rigidbody2D[] SushiChunks => sushiChunks;
}
