/*
 * Builds the endless track of blocks under the rolling stone and recycles them. Start loads
 * SceneConfig and then polls UpdateBlock every 0.1 s. UpdateBlock raycasts down from the stone to
 * find the block it is on, appends blocks ahead of it end to end, and removes blocks left behind.
 * Removed blocks are deactivated into CachedBlocks keyed by prefab name, and CreateOrGetBlock
 * reuses them. Block order comes from a queue that starts with configured indexes and then refills
 * with shuffled full passes over the config. After enough additions, Translate shifts the whole
 * world back toward translatePosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

public class Scene : MonoBehaviour {
    #region layer
    public const int BlockLayer = 9;
    public const int PropLayer = 10;
    public const int MineLayer = 11;
    public const int ObstacleLayer = 12;
    public const int StoneLayer = 13;
    public const int UILayer = 8;
    public const int DestroyedLayer = 14;
    public const int CanNotHitPropLayer = 15;
    public const int BrokenStone = 16;
    public const int CliffLayer = 17;

    /// <summary>
    /// Each mask has only its layer's bit set, so raycasts with it hit only that layer.
    /// </summary>
    public const int CliffLayerMask = 1 << 17;
    public const int BlockLayerMask = 1 << 9;
    public const int UILayerMask = 1 << UILayer;
    #endregion

    public static Scene Instance;
    
    /// <summary>
    /// UpdateBlock keeps this many blocks behind and ahead of the block under the stone.
    /// </summary>
    public int objectsBehind = 1;       //保留后方block数量
    public int objectsFront = 5;        //保留前方block数量
    /// <summary>
    /// Number of blocks added since the last shift before Translate is allowed to run again.
    /// </summary>
    public int BlockNumberTranslate = 50;

    /// <summary>
    /// Live blocks in track order, oldest first; the start block is kept separately in _startBlock.
    /// </summary>
    List<Block> AllBlocks = new List<Block>();

    public float SceneFadeOutTime = 3.0f;
    public float CreatePropInterval = 0.1f;
    public float PropLodDistance = 80f;
    public float PropAnimDistance = 30f;       //道具动画播放距离
    public bool UsePropProbability = true;

    List<int> NextBlocksToUse = new List<int>();    //下一段执行的block的序号，该序列随机不重复
    public Vector3 translatePosition = new Vector3(0, 0, 10);

    public Vector3 startBlockPosition;
    public Vector3 stoneStartPosition;
    /// <summary>
    /// Either 1 or -1; it is used as the x scale of every loaded block, so -1 mirrors the track.
    /// </summary>
    float FlipX = 1;    //场景翻转
    public bool UnlockAllProp;
    public bool NeedShake;

    SceneConfig sceneConfig;

    /// <summary>
    /// Pool of deactivated blocks, keyed by GameObject name, which CreateOrGetBlock sets to the
    /// prefab name.
    /// </summary>
    Dictionary<string, List<Block>> CachedBlocks = new Dictionary<string, List<Block>>();

	public Scene()
	{
		Instance = this;
	}
	// Use this for initialization
	void Start () 
    {
        // SceneConfig must exist before any block is loaded, so it is read first; UpdateBlock then
        // starts with no delay.
        sceneConfig = JsonReader.Deserialize<SceneConfig>((Resources.Load("SceneConfig") as TextAsset).text);
        PreloadBlocks();
        InvokeRepeating("UpdateBlock", 0, 0.1f);
    }
    
    Block _startBlock;
    int currentAddBlocks;
    /// <summary>
    /// 场景中block的增减控制
    /// </summary>
    public void UpdateBlock()
    {
        Block blockOn = GetBlockOn();
        if (blockOn == null) { return; }
        // The start block is removed only after objectsFront + 2 blocks have been added, which
        // with the default of 5 means 7 blocks.
        if (currentAddBlocks >= objectsFront + 2 && _startBlock.gameObject.activeSelf)
        {
            DestroyBlock(_startBlock);
        }
        if (AllBlocks.Contains(blockOn))
        {
            int IndexInList = 0; //计算在地上的block在AllBlocks中的序号，为其之后的block添加
            foreach (Block temp in AllBlocks){
                if (temp != blockOn)
                    IndexInList++;
                else break;
            }
            // Example with objectsFront 5 and objectsBehind 1: if 6 blocks exist and the stone is
            // on index 3, need_add = 5 - (6 - 3 - 1) = 3 and need_delete = 3 - 1 = 2.
            int need_add = objectsFront - (AllBlocks.Count - IndexInList - 1);
            if (need_add > 0)
            { AddBlock(need_add); }
            int need_delete = IndexInList - objectsBehind;
            if (need_delete > 0){   //如果block在AllBlocks中的序号大于objectsbehind，则应该销毁
                RemoveBlock(need_delete);
            }
            // The shift happens only on a tick that both added and removed blocks, so the stone is
            // well inside the track when everything moves.
            if(need_add>0 && need_delete >0 &&  currentAddBlocks >= BlockNumberTranslate){
				Translate();
				currentAddBlocks = 0;
			}
        }
        else if (AllBlocks.Count == 0)
        {
           AddBlock(objectsFront);
        }
    }

    private void AddBlock(int numBlock)
    {
        for (int i = 0; i < numBlock; i++) { AddOneBlock(); }
    }

    /// <summary>
    /// Always removes from the front, so the oldest blocks go first; the count check makes an
    /// over-large request stop once the list is empty.
    /// </summary>
    private void RemoveBlock(int numBlock)
    { 
        for(int i = 0 ; i < numBlock; i ++)
        {
            if (AllBlocks.Count > 0)
            {
                Block block = AllBlocks[0];
                DestroyBlock(block);
                AllBlocks.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// The new block's pivot-to-start offset is added to the previous end point, which puts its
    /// start marker on that end. For example, if the pivot sits (0,0,5) past the start and the
    /// previous end is at z 100, the pivot lands at z 105.
    /// </summary>
    private void AddOneBlock()
    {
        Vector3 blockStartPos;
        if (AllBlocks.Count == 0) { blockStartPos = _startBlock.end.transform.position; }
        else { blockStartPos = AllBlocks[AllBlocks.Count - 1].end.transform.position; }
        Block newBlock = RandomLoadBlock();
        Vector3 blockOffset = newBlock.transform.position - newBlock.start.transform.position;
        Vector3 blockEndPos = blockStartPos + blockOffset;                                                          //block的间隔可以控制
        newBlock.transform.position = blockEndPos;
        AllBlocks.Add(newBlock);
        currentAddBlocks += 1;
    }

    /// <summary>
    /// Filled by every GetBlockOn raycast and exposed through GetHitInfo.
    /// </summary>
    RaycastHit hitInfo;

    public RaycastHit GetHitInfo() { return hitInfo; }  
    /// <summary>
    /// Also sets NeedShake once the ground below is farther than the stone radius plus 0.5; a
    /// radius of 1 gives a squared threshold of 2.25. CurrentBlockSpeed takes the block's speed, or
    /// 1 when nothing is below.
    /// </summary>
    private Block GetBlockOn()
    {
        if (GameManager.Instance.CurrentStone == null) { return null; }
        Vector3 stonePos = GameManager.Instance.CurrentStone.Position;
        bool hasHit = Physics.Raycast(new Ray(stonePos, -Vector3.up), out hitInfo, float.PositiveInfinity, BlockLayerMask);
        if (hasHit)
        {
            if (!NeedShake)
            {
                float radio = GameManager.Instance.CurrentStone.GetRadius();
                float minDis = radio + 0.5f;
                if ((hitInfo.point - stonePos).sqrMagnitude > minDis * minDis)
                {
                    NeedShake = true;
                }
            }           
            // The hit collider may belong to a child, so the Block is read from the topmost
            // parent.
            Block newBlock = Utility.GetTopParent(hitInfo.collider.gameObject).GetComponent<Block>();
            CurrentBlockSpeed = newBlock.BlockSpeed;
            return newBlock;
        }

        CurrentBlockSpeed = 1;
        return null;
    }

    public float CurrentBlockSpeed { get; set; }
    
    /// <summary>
    /// The offset is computed before the stone moves. The stone, blocks, BigGold children and sky
    /// all move by that same offset, so their relative layout is unchanged. The camera is updated
    /// at once so it follows in the same frame.
    /// </summary>
    private void Translate()
    {
        Vector3 offset = translatePosition - GameManager.Instance.CurrentStone.Position;
        GameManager.Instance.CurrentStone.Position = translatePosition;
        // Keep is called on DontGoThroughThings right after the teleport.
        GameManager.Instance.CurrentStone.gameObject.GetComponent<DontGoThroughThings>().Keep();
        SceneCamera.Instance.Update();

        foreach (Block block in AllBlocks)
        {
            Vector3 pos1 = block.transform.position;
            block.transform.position = pos1 + offset;
        }
        BigGold[] goldArray = this.gameObject.GetComponentsInChildren<BigGold>();
        foreach (BigGold gold in goldArray)
        {
            gold.transform.position += offset;
        }
        Sky.Instance.transform.position += offset;
    }

    #region 获取信息
    public float GetFlipX() { return FlipX; }
    #endregion

    #region 加载关卡,每玩一局重开一次
    /// <summary>
    /// Called once per run. Order matters: flip first so new blocks pick up the new scale, pool all
    /// blocks, then place a fresh start block and clear the list so the first added block attaches
    /// to the start block's end. The block queue is seeded from FistShowBlockIndex before
    /// UpdateBlock builds the track.
    /// </summary>
    public void Reset()
    {
        RandomFlipX();
        GameManager.Instance.CurrentStone.Position = stoneStartPosition;
        foreach (Block block in AllBlocks)
        {
            DestroyBlock(block);
        }

        if (_startBlock != null && _startBlock.gameObject.activeSelf) { DestroyBlock(_startBlock); }
        _startBlock = LoadStartBlock();
        _startBlock.transform.position = startBlockPosition;
        AllBlocks.Clear();

        BigGold[] goldArray = this.gameObject.GetComponentsInChildren<BigGold>();
        foreach (BigGold gold in goldArray)
        {
            Object.Destroy(gold.gameObject);
        }

        NextBlocksToUse.Clear();
        NextBlocksToUse.AddRange(sceneConfig.FistShowBlockIndex);
        currentAddBlocks = 0;
        UpdateBlock();
    }
    #endregion

    /// <summary>
    /// Pops the front of the queue and refills it only when it is empty. Props from the config
    /// entry are applied to each instance, pooled or new.
    /// </summary>
    private Block RandomLoadBlock()
    {
        if (NextBlocksToUse.Count == 0)
        {
            GenerateNextBlocksToUse();
        }
        int index = NextBlocksToUse[0];
        NextBlocksToUse.RemoveAt(0);
        Block block = LoadBlock(sceneConfig.AllBlocks[index].BlockPrefabName);
        block.SetAllProps(sceneConfig.AllBlocks[index].AllProps);
        return block;
    }

    /// <summary>
    /// 生成下一段block的执行序列
    /// </summary>
    private void GenerateNextBlocksToUse()
    {
        NextBlocksToUse.Clear();
        for (int i = 0; i < sceneConfig.AllBlocks.Length; i++) { NextBlocksToUse.Add(i); }
        Utility.Shuffle(ref NextBlocksToUse);
    }

    private Block LoadStartBlock()
    {
        Block block = LoadBlock(sceneConfig.startBlock.BlockPrefabName);
        block.SetAllProps(sceneConfig.startBlock.AllProps);
        return block;
    }
    
    private void RandomFlipX()
    {
        FlipX = Utility.Probability(1f) ? 1 : -1;
    }

    /// <summary>
    /// Pooled blocks keep their old scale, so the scale is set again here to match the current
    /// FlipX.
    /// </summary>
    private Block LoadBlock(string BlockName)
    {
        Block block = CreateOrGetBlock(BlockName);
        block.gameObject.SetActive(true);
        block.transform.localScale = new Vector3(FlipX, 1, 1);
        return block;
    }

    /// <summary>
    /// Pooled objects are detached from their parent at once, then handled after a 1.5 s delay.
    /// </summary>
    public void FadeOutObject(GameObject go, bool needCache)
    {
        if (needCache) { go.transform.parent = null; }
        StartCoroutine(_fadeOut(go, needCache));    
    }

    IEnumerator _fadeOut(GameObject go, bool needCache)
    {
        yield return new WaitForSeconds(1.5f);
        // Unity's overloaded null check also catches objects destroyed during the wait.
        if (go == null) { yield break; }
        if (go != null)
        {
            if (needCache) { PropManager.Instance.DestroyProp(go.GetComponent<BaseObject>()); }
            else{ GameObject.Destroy(go);} 
        }
    }
    
    /// <summary>
    /// Casts straight down from x 0, height 10000, at the stone's z, onto the block layer. The
    /// stone is then placed radius + 5 above the hit point, and only if the stone is currently over
    /// a block.
    /// </summary>
    public void ResetStonePosition()
    {
        Block block = GetBlockOn();
        if (block != null)
        {
            Bounds bound = Utility.GetCombineRenderBound(block.gameObject);
            Stone stone = GameManager.Instance.CurrentStone;
            Vector3 stonepos = stone.Position;
            stonepos.x = 0; stonepos.y = 10000;
            RaycastHit hit;
            bool success = Physics.Raycast(new Ray(stonepos, -Vector3.up), out hit, float.PositiveInfinity, Scene.BlockLayerMask);
            if (success)
            {
                stonepos = hit.point;
                stonepos.y += stone.GetRadius() + 5;
                stone.Position = stonepos;
                stone.Keep();
            }
        }
    }
    
    /// <summary>
    /// Loads each configured prefab once at startup; the loaded assets are not stored.
    /// </summary>
    private void PreloadBlocks()
    {
        foreach (BlockConfig bc in sceneConfig.AllBlocks)
        {
            Resources.Load(bc.BlockPrefabName, typeof(GameObject));
        }
    }

    /// <summary>
    /// Invokes and coroutines are stopped first so a pooled block runs nothing while inactive.
    /// Props, including those on inactive children, go back to PropManager; gold is destroyed; the
    /// block is then pooled under its name.
    /// </summary>
    private void DestroyBlock(Block block)
    {
        block.CancelInvoke();
        block.StopAllCoroutines(); 
        BaseObject[] objs = block.gameObject.GetComponentsInChildren<BaseObject>(true);

		foreach(BaseObject bo in objs)
		{
            PropManager.Instance.DestroyProp(bo);
		}
        BigGold[] goldArray = block.gameObject.GetComponentsInChildren<BigGold>();
        foreach (BigGold gold in goldArray)
        {
            Object.Destroy(gold.gameObject);
        }
        if (!CachedBlocks.ContainsKey(block.gameObject.name))
        {
            CachedBlocks.Add(block.gameObject.name, new List<Block>());
        }
        block.gameObject.SetActive(false);
        CachedBlocks[block.gameObject.name].Add(block);
    }

    /// <summary>
    /// The name is set to blockName because Unity appends "(Clone)" to instantiated objects, and
    /// DestroyBlock pools under the GameObject name.
    /// </summary>
    private Block CreateOrGetBlock(string blockName)
    {
        if (CachedBlocks.ContainsKey(blockName) && CachedBlocks[blockName].Count > 0)
        {
            Block block = CachedBlocks[blockName][0];
            CachedBlocks[blockName].RemoveAt(0);
            block.gameObject.SetActive(true);
            return block;
        }
        else
        {
            GameObject blockgo = Resources.Load(blockName, typeof(GameObject)) as GameObject;
            GameObject go = Object.Instantiate(blockgo) as GameObject;
			go.SetActive(true);
            go.name = blockName;
            return go.GetComponent<Block>();
        }
    }
}
