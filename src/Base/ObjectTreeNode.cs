using System.Windows.Forms;

namespace AlleLio.Base
{
	/// <summary>
	/// The ObjectTreeNode is an "all-purpose" object that can be used
	/// in a Tree running through the entire library providing three
	/// things:<P>
	/// 1. Nodes that can be included to an AlleLioObjectTree<P>
	/// 2. The ObjectTreeNode provides an attachment where any
	/// other object can be added that implements a standard interface
	/// e.g. IView: if this object is inserted into an object of AlleLioObjectTree
	/// the ObjectTree now knows the name of the leaf and the StartGUI that
	/// optionally can be defined when the node is created e.g. for the
	/// system tree
	/// of AlleLio, that when used in a TreeView widget would be .gif icon
	/// to be shown. The StartGUI is usually a ViewElement that can be
	/// inserted into a TreeView.
	/// </summary>
	/// <remarks>
	/// It is based on the generic nodes of .NET, TreeNode.
	/// The node does not hand over the GUI
	/// element but the attachment. The most important things of ViewElement
	/// for AlleLio are iconPath and GUIType and both are implemented in the
	/// Interface IView (that is derived from IViewable).</remarks>
	/// <example>For a small C# example see the
	/// <see cref="AlleLio.XiObjectTree">AlleLioObjectTree</see></example>
	/// <seealso cref="AlleLio.XiObjectTree">AlleLio.AlleLioObjectTree</seealso>
	/// <seealso cref="System.Windows.Forms.TreeNode">TreeNode</seealso>
	/// <seealso cref="AlleLio.IViewable">IViewable</seealso>
	/// <seealso cref="AlleLio.IView">IView</seealso>
	public class ObjectTreeNode : TreeNode
	{
		/// <summary>
		/// some object with which you nead attatchments.
		/// </summary>
		private object i_Attachment;

		/// <summary>
		/// Initializes a new instance of the ObjectTreeNode class with the corresponding
		/// nodeName as its label and the attachment as a specific object that is associated 
		/// with the object that is shown in the tree.
		/// </summary>
		/// <param name="nodeName">The nodes label, i.e. the label that is shown in the Tree.</param>
		/// <param name="attachment">The object that is attached to this tree node.</param>
		public ObjectTreeNode(string nodeName, object attachment) : base(nodeName)
		{
			// The attachment is kept as it is given; it is not copied and may be null.
			i_Attachment = attachment;
		}

		/// <summary>
		/// Gets or sets the object that is attached to this ObjectTreeNode.
		/// </summary>
		public object Attachment
		{
			get
			{
				return this.i_Attachment;
			}

			set
			{
				this.i_Attachment = value;
			}
		}
	}
}
