/*
 * Event data carrying the rule set that changed. The set is fixed at construction and exposed
 * read-only through Item.
 */
using System;

using GalroRo.BatchFileRename.Engine.Rules;

namespace BatchFileRename.Engine.Events
{
	public class RuleSetChangedEventArgs : EventArgs
	{
		private GalroRo.BatchFileRename.Engine.RuleSet m_rfUpdate;

		internal RuleSetChangedEventArgs(GalroRo.BatchFileRename.Engine.RuleSet rfUpdate)
		{
			m_rfUpdate = rfUpdate;
		}

		public GalroRo.BatchFileRename.Engine.RuleSet Item
		{
			get
			{
				return m_rfUpdate;
			}
		}
	}
}
