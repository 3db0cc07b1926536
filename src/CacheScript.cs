using UnityEngine;

/// <summary>
/// Each pool is a fixed array of hidden clones created once and never grown; a pooled object counts
/// as free while it is inactive, so callers return one by calling SetActive(false).
/// </summary>
public class CacheScript : MonoBehaviour
{
    //最小的流星
    private GameObject[] m_listMin;
    private int m_listMinSize;
    private int m_listMinLastPos;
    //適中的流星
    private GameObject[] m_listMid;
    private int m_listMidSize;
    private int m_listMidLastPos;
    //大的流星
    private GameObject[] m_listBig;
    private int m_listBigSize;
    private int m_listBigLastPos;
    //粉塵
    private GameObject[] m_listSmoke;
    private int m_listSmokeSize;
    private int m_listSmokeLastPos;

    public void initMinCache(GameObject c_obj,int c_size){
        //初始化流星
        m_listMin = new GameObject[c_size];
        // Size is kept apart from the array; a get before init leaves the array null but size
        // zero, so the loop is skipped and null is returned.
        m_listMinSize = c_size;

        // Size zero leaves an empty pool, so every get returns null.
        for (int i = 0; i < c_size; i++)
        {
            //創建物件
            m_listMin[i] = GameObject.Instantiate(c_obj);
            //隱藏物件
            m_listMin[i].SetActive(false);
        }
    }

    //獲得最小的流星
    public GameObject getMinObj(){
    	//逐一檢查
        for (int n = 1; n <= m_listMinSize; n++)
        {
            int i = (m_listMinLastPos + n) % m_listMinSize;
            // The search starts after the last returned index and wraps round all the slots, so a
            // freed slot is handed out again.
            if (m_listMin[i] && !m_listMin[i].activeSelf)
            {
            	//修改上一個下標
                m_listMinLastPos = i;

                //將他返回
                return m_listMin[i];
            }

        }

        //因為下面沒有資料所以
        return null;
    }

     //初始化適中的流星
     public void initMidCache(GameObject c_obj,int c_size){
        //初始化流星
        m_listMid = new GameObject[c_size];
        m_listMidSize = c_size;

        for (int i = 0; i < c_size; i++)
        {
            //創建物件
            m_listMid[i] = GameObject.Instantiate(c_obj);
            //隱藏物件
            m_listMid[i].SetActive(false);
        }
    }

    //獲得適中的流星
    public GameObject getMidObj(){
    	//逐一檢查
        for (int n = 1; n <= m_listMidSize; n++)
        {
            int i = (m_listMidLastPos + n) % m_listMidSize;
            if (m_listMid[i] && !m_listMid[i].activeSelf)
            {
            	//修改上一個下標
                m_listMidLastPos = i;

                //將他返回
                return m_listMid[i];
            }

        }

        //因為下面沒有資料所以
        return null;
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	    		
	}
}
