/*
 * A pooled after-image copies the player's current sprite frame on spawn, tinted blood red or its
 * original color, then fades its alpha each frame and despawns to the "Effect" pool once
 * transparent.
 */
using UnityEngine;

public class AfterImage : MonoBehaviour
{
    private tk2dSprite sprite;
    private bool isBloodyMode;
    public Color colorBlood = new Color(0.90625f, 0.22f, 0.22f, 0.80f);
    private Color colorTemp;
    private Color colorNormal;

    private void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
        // Captured in Awake before any tint so reused instances can restore it.
        colorNormal = sprite.color;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void OnSpawned()
    {
        transform.Translate(Vector3.forward * 0.01f);
        sprite.spriteId = RunnerPlayer.RP.animPlayer.spriteId;
        if (RunnerPlayer.RP.isBloodyMode)
        {
            colorTemp = colorBlood;
            colorTemp.a = 0.80f;
            sprite.color = colorTemp;
        }
        else
        {
            sprite.color = colorNormal;
        }
    }

    // Update is called once per frame
    void Update()
    {
        colorTemp = sprite.color;

        if (RunnerPlayer.RP.isBloodyMode)
        {
            // Alpha drops 4 per second, so the blood tint's 0.8 reaches zero in about 0.2 s.
            colorTemp.a -= Time.deltaTime * 4;
        }
        else
        {
            colorTemp.a -= Time.deltaTime * 4;
        }

        sprite.color = colorTemp;

        if (sprite.color.a <= 0)
        {
            PoolManager.Pools["Effect"].Despawn(transform);
        }
    }
}
