/*
 * Computes the game's economy numbers by combining config base values with live player state read
 * from Game.DataManager at call time: unlock count, extension multiplier, sign-in bonuses, ad
 * count and buffs. The IsProfit sign-in flag doubles both Custom and VenueTotalRevenue.
 */
using Newtonsoft.Json.Linq;
using System.Numerics;

public class FormulaUtilsClass
{
	/// <summary>
	/// Custom × unlocked count × extension multiplier, doubled under IsProfit: 5 × 3 × 2 = 30, or
	/// 60.
	/// </summary>
	public BigNumber Custom() {
		
		int _customValue = (int)Game.MyUtils.Config.BaseValue["Custom"];

		int _lockNum = Game.DataManager.DataMap.GetLockNum();

        int extensionDiv = Game.DataManager.DataExtension.GetDiv();

        BigNumber _allPeopleNum = BigNumber.Parse(1);

        if (Game.DataManager.DataSignIn.IsProfit)
        {
            _allPeopleNum.Multi(_customValue).Multi(_lockNum).Multi(extensionDiv).Multi(2);
        }
        else
        {
            _allPeopleNum.Multi(_customValue).Multi(_lockNum).Multi(extensionDiv);

        }

        return _allPeopleNum;
	}

	//场馆每分钟总产出
	public BigNumber VenueMinuteRevenue(float time, int posNum,BigNumber num)
    {
		//算出总每分钟产出 time单位是秒
		return num.Clone().Multi(60/time*posNum);
	}

	//场馆每分钟总倍率
	public BigNumber VenueTotalDiv(int Multiple, BigNumber TotalMultiple)
	{
		BigNumber div;
		// Above 1 the multiplier drops by one first: 3 with Multiple 4 gives 2 × 3 = 6, while 1
		// with Multiple 4 gives 1 × 3 = 3.
		if (TotalMultiple.Greater(1))
		{
			div = TotalMultiple.Clone().Sub(1).Multi(Multiple-1);
		}
		else {
			div = TotalMultiple.Clone().Multi(Multiple-1);
		}
		return div;
	}

	//场馆每分钟总收入
	public BigNumber VenueTotalRevenue(BigNumber @base, BigNumber div, float time, int posNum, int yuesao, int employ)
	{
		// time is in seconds, so time 30 with 2 positions scales base × div by 60/30 × 2 = 4.
		BigNumber MinuteRevenue = @base.Clone().Multi(div.Clone().Multi(60/time * posNum));
		// yuesao is a percent: 20 gives a factor of 1.2.
		float yuesaoEffect = (yuesao == 0) ? 0 : ((float)yuesao / 100);
        int extensionDiv = Game.DataManager.DataExtension.GetDiv();
        if (Game.DataManager.DataSignIn.IsProfit)
        {
            MinuteRevenue.Multi(1f + yuesaoEffect).Multi(employ).Multi(extensionDiv).Multi(2);
        }
        else
        {
            MinuteRevenue.Multi(1f + yuesaoEffect).Multi(employ).Multi(extensionDiv);
        }

        return MinuteRevenue;
	}

	//获取Firstflow
	public float GetFirstflow()
    {
		//最大宣传和活动效果
		JToken info = Game.DataManager.DataPropaganda.GetInfo();
		//当前活动index
		int Activityindex = Game.DataManager.DataPropaganda.ActivityIndex;
		//最大宣传效果
		float infoMaxEffect = (float)info["info"]["Effect"];
		//活动效果
		float ActivityMaxEffect =0f ;
		// An index of -1 means no activity, so its effect stays 0.
		if (Activityindex!=-1)
		{ 
			ActivityMaxEffect = (float)info["activity"][Activityindex]["Effect"];
		}
		//基础firstflow
		float Firstflow = (float)Game.MyUtils.Config.BaseValue["Firstflow"];
		//计算末次流量
		float FirstflowResult;
		//是否签到
		if (Game.DataManager.DataSignIn.IsFlow)
		{
			// Percent effects are added to 100, plus 30 after sign-in: base 10 with effects 20 and
			// 10 gives 10 × 160/100 = 16, doubled while buff 3 lasts.
			FirstflowResult = Firstflow * ((100 + infoMaxEffect + ActivityMaxEffect + 30) / 100);
		}
		else
		{
			FirstflowResult = Firstflow * ((100 + infoMaxEffect + ActivityMaxEffect) / 100);
		}

		if (Game.DataManager.DataBuff.GetBuff(3).Duration > 0)
		{
			FirstflowResult *= 2f;
		}
		
		return FirstflowResult;
	}
	public BigNumber GetActivityUse(int index) {
		// Activity cost scales with current per-minute revenue: revenue × PriceCoefficient +
		// PriceConstant.
		JToken data = Game.DataManager.DataPropaganda.GetInfo()["activity"][index];
		//获得活动参数
		float PriceCoefficient = (float)data["PriceCoefficient"];
		int PriceConstant = (int)data["PriceConstant"];
		//获得每分钟出生人数
		//合并后只是重新算了一下总收入
		BigNumber RealMinuteRevenue = Game.DataManager.DataMap.GetMinuteRevenue(true);
		//生成公式使用金额结果
		return RealMinuteRevenue.Clone().Multi(PriceCoefficient).Add(PriceConstant);
	}

	//获取离线最大时间
	public long GetOfflineMaxTime()
    {
		//基础值
		long _OfflineMaxTime = (long)Game.MyUtils.Config.BaseValue["OfflineMaxTime"];
		//看广告增加值
		long _AddOfflineTimePerAd = (long)Game.MyUtils.Config.BaseValue["AddOfflineTimePerAd"];
		//最大值
		long _AddOfflineMaxTime = (long)Game.MyUtils.Config.BaseValue["AddOfflineMaxTime"];
		//玩家已浏览数量
		int _ADNum = Game.DataManager.DataUser.ADNum;
		//获取最大可加值
		long _maxVal = _AddOfflineTimePerAd * _ADNum;
		//如果大于最大加时时间
		if (_maxVal > _AddOfflineMaxTime) {
			// The ad bonus is capped: 600 per ad × 5 ads = 3000, cut to a cap of 1800.
			_maxVal = _AddOfflineMaxTime;
		}
		//数据返回 
		return _OfflineMaxTime + _maxVal;
	}

	//获取离线收益
	public BigNumber GetOfflineProfit(long time)
    {
		//玩家每分钟产出
		BigNumber _totalOutput = Game.DataManager.DataMap.GetMinuteRevenue(true);
		//每小时衰减
		float _Offrevenuedecay = (float)Game.MyUtils.Config.BaseValue["Offrevenuedecay"];

		// Whole hours: 7200 seconds gives 2, so a decay of 0.1 scales 120 minutes of output by
		// 0.8.
		int hours = (int)time/3600;

		return _totalOutput.Clone().Multi(time / 60f).Multi(1f - _Offrevenuedecay * hours);
	}


	
}
