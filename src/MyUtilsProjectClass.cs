/*
 * Gathers game-specific helpers. These cover button max-state styling, text and bubble lookup from
 * the Text config, and camera moves to venues using BaseValue positions. They also load people,
 * stars, garbage, particles, tips and icons. Most helpers build a resource path from a fixed
 * folder plus a name or index and hand it to Sys.Res.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
public class MyUtilsProjectClass  {
    public AD AD = new AD();

    public void ButtonMax(bool ismax, Button button)
    {
        // When ismax is true the button is disabled, its mask and max children are shown and min
        // is hidden; otherwise the reverse applies. The button therefore needs all three children.
        button.interactable = true;
        if (ismax)
        {
            button.interactable = false;
        }
        button.transform.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!button.interactable);
        button.transform.GetComponent<RectTransform>().Find("max").gameObject.SetActive(!button.interactable);
        button.transform.GetComponent<RectTransform>().Find("min").gameObject.SetActive(button.interactable);
    }

    public string GetDescText(int id)
    {
        // Text rows are keyed by the id as a string, so 2003 reads Text["2003"].
        return Game.MyUtils.Config.Text[id.ToString()]["Desc"].ToString();
    }

    /// <summary>
    /// chance is the chance of showing a bubble, 0 to 1; null means no bubble this time. The text
    /// comes at random from ids 2001–2015 or 3001–3015.
    /// </summary>
    public string GetBubble(float chance)
    {
        // Random.Range with floats includes both ends, so a chance of 1 always passes and a chance
        // of 0 passes only on an exact 0 roll.
        if (UnityEngine.Random.Range(0f, 1f) <= chance)
        {
            List<int> result = new List<int>();
            for (int i = 1; i < 16; i++)
            {
                int men = 2000;
                int woman = 3000;
                //从表2001 - 2015
                result.Add((men + i));
                //从表3001 - 3015
                result.Add((woman + i));
            }

            // The list alternates 2001, 3001, 2002, 3002 and so on, for 30 entries. The integer
            // Range excludes its maximum, so index 5 picks 3003.
            int index = UnityEngine.Random.Range(0, result.Count);
            int txtIndex = result[index];

            return GetDescText(txtIndex);
        }
        return null;
    }

    public void GoToVenue(string name, bool isExit = false)
    {
        JToken venuePos = Game.MyUtils.Config.BaseValue["venuePos"][name];
        JToken pos = venuePos["pos"];
        Vector3 cameraPos = new Vector3((float)pos["x"], (float)pos["y"], (float)pos["z"]);
        if (isExit)
        {
            // The exit view sits 3 units higher on y than the venue view.
            cameraPos = new Vector3((float)pos["x"], (float)pos["y"] + 3, (float)pos["z"]);
        }
        float fieldOfView = (float)venuePos["fieldOfView"];
        Game.MyUtils.Tools.MoveCamera(cameraPos, fieldOfView);
    }
    public void GoToVenue(string name, int Lock)
    {
        // Reads venueLockPos instead of venuePos and has no exit offset.
        JToken venuePos = Game.MyUtils.Config.BaseValue["venueLockPos"][name];
        JToken pos = venuePos["pos"];
        Vector3 cameraPos = new Vector3((float)pos["x"], (float)pos["y"], (float)pos["z"]);
        float fieldOfView = (float)venuePos["fieldOfView"];
        Game.MyUtils.Tools.MoveCamera(cameraPos, fieldOfView);
    }
 
    public PeopleAnim LoadPeople(Transform parent)
    {
        int idx = UnityEngine.Random.Range(0, 5); // 5个不同的人 
        string prefab = "prefab/Game/model/" + idx;
        GameObject peopleView = GameObject.Instantiate(Game.MyUtils.Sys.Res.Load_Prefab(prefab));
        PeopleAnim peopleAnim = peopleView.GetComponent<PeopleAnim>();
        // Assigning parent keeps the world position. The next line then puts the model at the
        // world origin, not at the parent's origin.
        peopleView.transform.parent = parent;
        peopleView.transform.position = new Vector3(0,0,0);
        return peopleAnim;
    }

    public Sprite GetBuildIcon(string name)
    {
        string path = "Img/icon/build/"+ name;
        return Game.MyUtils.Sys.Res.Load_Img(path);
    }
    public Sprite GetYuesaoIcon(string name)
    {
        string path = "Img/icon/yuesao/" + name;
        return Game.MyUtils.Sys.Res.Load_Img(path);
    }

    /// <summary>
    /// 生成星星
    /// </summary>
    /// <param name="VenueName"></param>
    public GameObject LoadStars(string VenueName)
    {
        GameObject venueContainer = GameObject.Find("map/map(clone)/" + VenueName);
        //创建星星
        var stars = Game.MyUtils.Sys.Res.Load_Prefab("prefab/Game/stars");
        GameObject starsContainer = GameObject.Instantiate(stars);
        starsContainer.GetComponent<Stars>().Show(venueContainer); //初始化显示星星动画

        return starsContainer;
    }
 
    //垃圾
    public void LoadGarbage()
    {
        //获取所有垃圾点
        Transform[] spots = GameObject.Find("OtherRoute/GarbageSpot").GetComponentsInChildren<Transform>();

        // GetComponentsInChildren also returns the GarbageSpot root and skips inactive children.
        // The name filter therefore keeps only children whose name contains spot and that hold no
        // garbage yet.
        List<Transform> emptySpots = new List<Transform>();
        foreach (Transform item in spots)
        {
            if (item.name.Contains("spot") && item.transform.childCount <= 0) //没有垃圾
            {
                emptySpots.Add(item); //所有空的垃圾点
            } 
        }
        if (emptySpots.Count == 0)
        {
            return;
        }
        //随机一个空点
        int index = UnityEngine.Random.Range(0, emptySpots.Count);
        Transform spot = emptySpots[index]; //加载垃圾的点
        //生成垃圾
        var garbage = LoadParticle("laji");
        garbage.transform.SetParent(spot);
        // The garbage sits 0.1 above the spot's origin, in the spot's local space.
        garbage.transform.localPosition = new Vector3(0, 0.1f, 0);
    }

   public GameObject LoadParticle(string name)
    {
        string path = "particle/pd_effets/" + name;
        return MonoBehaviour.Instantiate(Game.MyUtils.Sys.Res.Load_Prefab(path));
    }
    /// <summary>
    /// Returns the prefab asset without instantiating it, unlike LoadParticle.
    /// </summary>
    public GameObject GetParticle(string name)
    {
        string path = "particle/pd_effets/" + name;
        return Game.MyUtils.Sys.Res.Load_Prefab(path);
    }
    /// <summary>
    /// 加载经验增加 特效 
    /// </summary>
    /// <param name="progress"></param>
    public void LoadProgressParticle(Progressbar progress)
    {
        GameObject prefab = GetParticle("xuetiao");
        GameObject node = SingletonManger.Instance.GetPool(prefab, PoolType.ProgressbarEffects);
        node.SetActive(true);
        node.transform.SetParent(progress.transform);
        node.GetComponent<ParticlePoolManager>().Play();
        // Places the effect at the bar's filled fraction: a width of 400 and a Value of 0.25 give
        // x = 100.
        float x = progress.GetComponent<RectTransform>().rect.width * progress.Value;
        node.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0);
    }
    /// <summary>
    /// 设置层级 配置格式
    /// "zindex": 2,表示在第2层
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="name"></param>
    public void SetHierarchy(Transform transform, string name)
    {
        JToken cmpinfo = Game.MyUtils.Config.Cmps[name];
        // A missing zindex leaves the sibling order unchanged.
        if (cmpinfo["zindex"] != null)
        {
            transform.SetSiblingIndex((int)cmpinfo["zindex"]);
        }
    }
    /// <summary>
    /// 弹窗提示
    /// </summary>
    /// <param name="desc"></param>
    public void LoadTips(string desc)
    {

        // The TipsPanel entry in Cmps must load a TipsPanel component; any other component type
        // makes this cast throw InvalidCastException.
        TipsPanel Tips = (TipsPanel)Game.MyUtils.Cmps.LoadCmp("TipsPanel");
        Tips.Show(desc);
    }
    //Buff
    public Sprite GetBuffIcon(int index)
    {
        // Index 3 gives the path Img/buff/icon3.
        string path = "Img/buff/" + "icon"+index;
        return Game.MyUtils.Sys.Res.Load_Img(path);
    }
    public Sprite GetExtensionIcon(int index)
    {
        string path = "Img/icon/Extension/" + index;
        return Game.MyUtils.Sys.Res.Load_Img(path);
    }

}
