/*
 * Builds two static lookup tables once, in the static constructor, for laying out message-box
 * buttons. ButtonGroups maps each supported MessageBoxButtons choice to the ordered ExecutionPhase
 * values of its buttons. DialogButtons holds seven ButtonDescriptor entries, each pairing a key
 * and caption from StringResolver.Resolve with the DialogResult that button returns.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal static class MessageBoxLayouts
{
	/// <summary>
	/// Only six MessageBoxButtons values are keys, so indexing with any other value throws
	/// KeyNotFoundException. Each array keeps the button order, for example YesNoCancel gives Yes,
	/// No, Cancel.
	/// </summary>
	public static readonly Dictionary<MessageBoxButtons, ExecutionPhase[]> ButtonGroups;

	/// <summary>
	/// Entries run OK, Yes, No, Abort, Retry, Ignore, Cancel, one per DialogResult. The field is
	/// readonly but its elements can still be replaced.
	/// </summary>
	public static readonly ButtonDescriptor[] DialogButtons;

	static MessageBoxLayouts()
	{
		// Dictionary.Add throws on a duplicate key, so each MessageBoxButtons value can be added
		// only once.
		Dictionary<MessageBoxButtons, ExecutionPhase[]> dictionary = new Dictionary<MessageBoxButtons, ExecutionPhase[]>();
		dictionary.Add(MessageBoxButtons.OK, new ExecutionPhase[1] { ExecutionPhase.OK });
		dictionary.Add(MessageBoxButtons.OKCancel, new ExecutionPhase[2]
		{
			ExecutionPhase.OK,
			ExecutionPhase.Cancel
		});
		dictionary.Add(MessageBoxButtons.AbortRetryIgnore, new ExecutionPhase[3]
		{
			ExecutionPhase.Abort,
			ExecutionPhase.Retry,
			ExecutionPhase.Ignore
		});
		dictionary.Add(MessageBoxButtons.YesNoCancel, new ExecutionPhase[3]
		{
			ExecutionPhase.Yes,
			ExecutionPhase.No,
			ExecutionPhase.Cancel
		});
		dictionary.Add(MessageBoxButtons.YesNo, new ExecutionPhase[2]
		{
			ExecutionPhase.Yes,
			ExecutionPhase.No
		});
		dictionary.Add(MessageBoxButtons.RetryCancel, new ExecutionPhase[2]
		{
			ExecutionPhase.Retry,
			ExecutionPhase.Cancel
		});
		ButtonGroups = dictionary;
		DialogButtons = new ButtonDescriptor[7]
		{
			new ButtonDescriptor(StringResolver.Resolve("", 61906), StringResolver.Resolve("", 58470), DialogResult.OK),
			new ButtonDescriptor(StringResolver.Resolve("\0ᙷ亹䭼䚈䕟euørDϏаćГюÏeÔÚïñðHʺȄ", 63379), StringResolver.Resolve("\0ヾぼ芚嬯彛䃑摋ᅊ႔怵΃ύƱΚᵟɯ罤", 61737), DialogResult.Yes),
			new ButtonDescriptor(StringResolver.Resolve("\0ṸṺ㋯㧿㭠䀼䃖摹ፊ\0ژ؊ǦϷɅዯஔ>ථⱐ뽜", 59183), StringResolver.Resolve("\0肽肯維ᄅᗠ乔䎪䰉㭯傊ؔöϖŹࡘْ吵戲簨ꭼ", 63520), DialogResult.No),
			new ButtonDescriptor(StringResolver.Resolve("\0䒲䒱俨䔜䳰啮揮䭨嚯宰᱗ᙣℴ≼㩅ݽ؞įȂŗѰĮީʎढ़⑍肨祲", 59263), StringResolver.Resolve("\0䩋䩊䩉䤄䣇䳞屲㭟伵㉸ᭀ⹺⽕Ⱳఈ׼ȼî؞чղ碽ꮾ說ꉭߥऩĆ慗ᾠⴐ", 59695), DialogResult.Abort),
			new ButtonDescriptor(StringResolver.Resolve("\0䮺䮹䮻䭔䳭䢣倯㤣夿೗뫙汥뷪", 62711), StringResolver.Resolve("\0伄乔倵䳿刼凌善㔒ⵁݤࡑהx瞪窷꺼凔ུꡥ琉蔈", 59356), DialogResult.Retry),
			new ButtonDescriptor(StringResolver.Resolve("\0ே௨ജଘߵ⊩⚬㤮㸽倿㩌悶≗᳎᭮溺", 63258), StringResolver.Resolve("\0䘲䘵䘵仒傠忉倇㸯㸡䵴乳䯎૆㭯⾙᭓源᠔酵ᐪ䩤䩙", 61033), DialogResult.Ignore),
			new ButtonDescriptor(StringResolver.Resolve("\0ぴぶ莴䳌孉剎乱㡚寣倔ٳÙϟŇѬĶԼƚܳآ繪ੴ", 58464), StringResolver.Resolve("\0㢿㢦㢽冓灲䝓摿፤⇃ྵþȜӽעı堁䂽⣘⅔٠ݲÍ轄ꬊ", 63675), DialogResult.Cancel)
		};
	}
}
/// <summary>
/// Holds one button's key, caption and DialogResult, set only through the constructor because the
/// setters are private.
/// </summary>
internal class ButtonDescriptor
{
	private string key;

	private string caption;

	private DialogResult result;

	public string Key
	{
		get
		{
			return key;
		}
		private set
		{
			key = value;
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		private set
		{
			caption = value;
		}
	}

	public DialogResult Result
	{
		get
		{
			return result;
		}
		private set
		{
			result = value;
		}
	}

	/// <summary>
	/// Stores the arguments as given, with no null or range checks.
	/// </summary>
	public ButtonDescriptor(string key, string caption, DialogResult result)
	{
		Key = key;
		Caption = caption;
		Result = result;
	}
}
