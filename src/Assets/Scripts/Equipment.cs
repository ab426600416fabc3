/// <summary>
/// Data record for one item: text fields, level and wearer restrictions, a sell price and four int
/// arrays of fixed and extra properties. The constructor sets every field, and each property simply
/// gets or sets its backing field without checks.
/// </summary>
public class Equipment
{
	/*装备数据*/
	//装备名字
	public string m_name = null;
	//装备种类
	public string m_kind = null;
	//装备类型
	public string m_type = null;
	//装备稀有度
	public string m_rarity = null;
	//对装备数据的描述
	public string m_description = null;
	//装备效果
	public string m_effect = null;
	//限制对象
	public string m_limitpeople = null;
	//限制等级
	public int m_limitlevel;
	//固定属性
	public int[] inherent = new int[3];
	//附加属性数值
	public int[] addition = new int[4];
	//附加属性类型
	public int[] addtype = new int[4];
	//属性数值
	public int[] addnum = new int[4];
	public int m_sellprice = 0;
	/*构造函数*/
	public Equipment(string Name, string Kind, string Type, string Rarity, string Description, string Effect,string LimitPeople,
		int LimitLevel, int SellPrice, int[] Inherent, int[] Addition,int[] AddType,int[] AddNum)
	{
		this.m_name = Name;
		this.m_kind = Kind;
		this.m_type = Type;
		this.m_rarity = Rarity;
		this.m_description = Description;
		this.m_effect = Effect;
		this.m_limitlevel = LimitLevel;
		this.m_limitpeople = LimitPeople;
		this.m_sellprice = SellPrice;
		// The caller's arrays replace the default ones of length 3 and 4, so the real lengths and
		// any shared changes depend on what the caller passed.
		this.inherent = Inherent;
		this.addition = Addition;
		this.addtype = AddType;
		this.addnum = AddNum;

	}

	public override string ToString()
	{
		// Produces "name:level", for example "Sword:10"; a null name gives just ":10".
		return this.m_name + ":" + this.m_limitlevel;
	}

	//获取装备数据
	public string GetName
	{
		get
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}
	public string GetKind
	{
		get
		{
			return m_kind;
		}
		set
		{
			m_kind = value;
		}
	}
	public string GetEType
	{
		get
		{
			return m_type;
		}
		set
		{
			m_type = value;
		}
	}
	public string GetRarity
	{
		get
		{
			return m_rarity;
		}
		set
		{
			m_rarity = value;
		}
	}
	public string GetDescription
	{
		get
		{
			return m_description;
		}
		set
		{
			m_description = value;
		}
	}
	public string GetEffect
	{
		get
		{
			return m_effect;
		}
		set
		{
			m_effect = value;
		}
	}
	public string GetLimitPeople
	{
		get
		{
			return m_limitpeople;
		}
		set
		{
			m_limitpeople = value;
		}
	}
	public int GetLimitLevel
	{
		get
		{
			return m_limitlevel;
		}
		set
		{
			m_limitlevel = value;
		}
	}
	public int GetSellPrice
	{
		get
		{
			return m_sellprice;
		}
		set
		{
			m_sellprice = value;
		}
	}
}
