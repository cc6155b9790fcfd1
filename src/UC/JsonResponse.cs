using System;

namespace UC
{
	/// <summary>
	/// 响应数据
	/// </summary>
	public class JsonResponse
	{
		/// <summary>
		/// 时间戳
		/// </summary>
		public long id{get;set;} 

		/// <summary>
		/// 错误状态
		/// </summary>
		public State state {get;set;}

		/// <summary>
		/// 返回结果
		/// </summary>
		public VerifySessionResponseData data {get;set;}

		/// <summary>
		/// Property names match the JSON keys of the reply, since LitJson fills members by name, so
		/// renaming one leaves it empty.
		/// </summary>
		public class State
		{
			public int code{get;set;}
			public string msg{get;set;}
		}

		public class VerifySessionResponseData
		{
			public String accountId{get;set;} // 账号ID
			public String creator {get;set;} // 创建人
			public String nickName {get;set;} //昵称
		}
	}
}
