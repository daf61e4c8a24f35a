/*
 * Replaces Gamer.mailList with MailInfo objects built from the "list" array. A message without
 * "list" leaves the current mail list unchanged.
 */
using System.Collections;
using System.Collections.Generic;

public class MailParse : Parse
{
	public MailParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "mail";
	}

	public void Parse (Dictionary<string, object> data)
	{
		//邮件列表
		if( data.ContainsKey("list")){
			Gamer.mailList = new ArrayList();
			List<object> mailInfos = data["list"] as List<object>;
			
			for(int i = 0; i < mailInfos.Count; ++i)
			{
				Dictionary<string, object> mail = mailInfos[i] as Dictionary<string,object>;
				MailInfo mailInfo = new MailInfo();
				mailInfo.title = mail["title"].ToString();
				mailInfo.content = mail["content"].ToString();
				// itemId accepts a string or a number through ToString; "index" and "num" (stored
				// as count) must be boxed ints.
				mailInfo.itemId = int.Parse( mail["itemId"].ToString());
				mailInfo.index = ( int)mail["index"];
				mailInfo.count = ( int)mail["num"];
				Gamer.mailList.Add(mailInfo);
			}
		}
	}

	#endregion
}
