using UnityEngine;

namespace Prinovio
{
	/// <summary>
	/// Base class for cells used in TableView. Inherit from this class to create
	/// your own cell view.
	/// </summary>
	public class TableViewCell : MonoBehaviour
	{
		public virtual string reuseIdentifier
		{
			// Defaults to the runtime type name, so each cell subclass gets its own identifier.
			get { return GetType().Name; }
		}
	}
}
