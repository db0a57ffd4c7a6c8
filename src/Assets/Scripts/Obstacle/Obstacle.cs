/*
 * Base for all obstacles. It holds the per-instance flags and reset logic, and it pools instances
 * in one vault per obstacle type. GetObstacle asks the vault for the given type to reuse an
 * instance, passing newObstacle, which instantiates the prefab at the type's index. Recycle
 * returns the instance to that same vault. First awake and reuse both run StartSetting, which
 * clears the flags and the rotation.
 */
using UnityEngine;

public class Obstacle : TPSpriteMeta
{
    public const float deadFarFromHolderYDist = 45.0f;
    public const float deadFromHolderYDist = -4.0f;
    /// <summary>
    /// How far the player must be past the obstacle before CriticalObstacle awards its score.
    /// </summary>
    public const float scoreFromPlayerYDist = 0.8f;



    public PIXELOUTRUN.OBSTACLE_TYPE type;
    
    public bool bHitPlayer;
    public bool bKeepAliveOutCamera;
    public bool bDie;
    
    
    protected bool bAddScore;
    protected bool bSoundCoolDown;

    public virtual void CrackEffect() { }
    public virtual void DieOnFire() { }

    public virtual void StartSetting()
    {
        bSoundCoolDown = false;
        bAddScore = false;
        bHitPlayer = false;
        bDie = false;
        thisTransform.eulerAngles = Vector3.zero;
    }
    
    
    public override void TPObjectAwake()
    {
        StartSetting();
    }
    
    public override void ReuseReset(object data)
    {
        StartSetting();
    }
    
    /// <summary>
    /// One vault for each of sixteen type values, indexed by the OBSTACLE_TYPE value, so type
    /// values must stay below 16.
    /// </summary>
    static TPObjectVault[] Vault = new TPObjectVault[]
    {
        new TPObjectVault(), new TPObjectVault(), new TPObjectVault(), new TPObjectVault(), 
        new TPObjectVault(),new TPObjectVault(),new TPObjectVault(),new TPObjectVault(), 
        new TPObjectVault(),new TPObjectVault(),new TPObjectVault(),new TPObjectVault(), 
        new TPObjectVault(),new TPObjectVault(),new TPObjectVault(),new TPObjectVault(),
    };
    
    protected static TPObjectSuper newObstacle(object type) 
    { 
        return TPUnity.New(PO.Title.ObstaclePrefabs[(int)type]);
    }
    
   public static Obstacle GetObstacle(PIXELOUTRUN.OBSTACLE_TYPE type) 
    { 
        return Vault[(int)type].Reuse(newObstacle, type) as Obstacle;
    }

    public override void Recycle()
    {
        Vault[(int)type].Recycle(this);
    }
}
