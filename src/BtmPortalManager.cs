using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's portals, linked by channel: two portals on the same channel carry actors to each
/// other (each Portal does its own teleport and asks here for its other end). The links are
/// rebuilt in the late update after portals come, go or change channel; in the editor each portal
/// shows its channel, and the publishing check wants every channel used by exactly two portals.
/// </summary>
public class BtmPortalManager
{
	protected static readonly Color LinkedLabelColor = Color.white;
	protected static readonly Color UnlinkedLabelColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);

	protected BtmLevel						m_level = null;
	protected List<Portal>					m_portals = new List<Portal>(10);
	protected Dictionary<Portal, Portal>	m_links = new Dictionary<Portal, Portal>(10);
	protected Dictionary<Portal, int>		m_linkedChannels = new Dictionary<Portal, int>(10);
	protected bool							m_bLinksDirty = false;

	//////////
	public BtmPortalManager(BtmLevel _level)
	{
		m_level = _level;
	}

	//////////
	public BtmLevel Level
	{
		get { return m_level; }
	}

	//////////
	public void Register(Portal _portal)
	{
		if (_portal != null && !m_portals.Contains(_portal))
		{
			m_portals.Add(_portal);
			m_bLinksDirty = true;
		}
	}

	//////////
	public void Unregister(Portal _portal)
	{
		if (m_portals.Remove(_portal))
		{
			m_bLinksDirty = true;
		}
	}

	//////////
	/// <summary>
	/// The other portal of _portal's channel, or null when the channel has no pair.
	/// </summary>
	public Portal GetLinkedPortal(Portal _portal)
	{
		if (_portal == null)
		{
			return null;
		}

		// A channel changed since the links were made counts as a change of links.
		int channel;
		if (m_bLinksDirty || !m_linkedChannels.TryGetValue(_portal, out channel) || channel != _portal.Channel)
		{
			_rebuildLinks();
		}

		Portal linked;
		m_links.TryGetValue(_portal, out linked);
		return linked;
	}

	//////////
	public void LateUpdateManaged()
	{
		if (m_bLinksDirty || _channelsChanged())
		{
			_rebuildLinks();
		}
	}

	//////////
	/// <summary>
	/// Edit mode: the channel of each portal drawn on it, red while it has no pair.
	/// </summary>
	public void onGUI()
	{
		IngameLabelManager labels = Manager.ingameLabel;
		if (!labels)
		{
			return;
		}

		LateUpdateManaged();
		for (int i = 0; i < m_portals.Count; ++i)
		{
			Portal portal = m_portals[i];
			if (!portal)
			{
				continue;
			}
			bool linked = m_links.ContainsKey(portal);
			labels.DrawLabel(portal.x, portal.y, portal.Channel.ToString(), linked ? LinkedLabelColor : UnlinkedLabelColor);
		}
	}

	//////////
	/// <summary>
	/// Adds an error for every channel that is not used by exactly two portals.
	/// </summary>
	public bool CheckIntegrity(ref List<string> _errorList)
	{
		bool ok = true;

		Dictionary<int, List<Portal>> channels = _portalsByChannel();
		foreach (KeyValuePair<int, List<Portal>> entry in channels)
		{
			if (entry.Value.Count == 2)
			{
				continue;
			}

			ok = false;
			if (entry.Value.Count < 2)
			{
				Portal portal = entry.Value[0];
				_errorList.Add("The portal at line {0}, column {1} (channel {2}) has no linked portal. Please add a second portal on channel {2}.".format(portal.GlobalLiID, portal.GlobalCoID, entry.Key));
			}
			else
			{
				_errorList.Add("{0} portals use channel {1}. A channel links exactly two portals.".format(entry.Value.Count, entry.Key));
			}
		}

		return ok;
	}

	//////////
	protected Dictionary<int, List<Portal>> _portalsByChannel()
	{
		Dictionary<int, List<Portal>> channels = new Dictionary<int, List<Portal>>();
		for (int i = 0; i < m_portals.Count; ++i)
		{
			Portal portal = m_portals[i];
			if (!portal)
			{
				continue;
			}

			List<Portal> list;
			if (!channels.TryGetValue(portal.Channel, out list))
			{
				list = new List<Portal>(2);
				channels[portal.Channel] = list;
			}
			list.Add(portal);
		}
		return channels;
	}

	//////////
	protected bool _channelsChanged()
	{
		for (int i = 0; i < m_portals.Count; ++i)
		{
			Portal portal = m_portals[i];
			int channel;
			if (portal && (!m_linkedChannels.TryGetValue(portal, out channel) || channel != portal.Channel))
			{
				return true;
			}
		}
		return false;
	}

	//////////
	/// <summary>
	/// Only a channel with exactly two live portals makes a link.
	/// </summary>
	protected void _rebuildLinks()
	{
		m_portals.RemoveAll(delegate(Portal _p) { return !_p; });

		m_links.Clear();
		m_linkedChannels.Clear();

		Dictionary<int, List<Portal>> channels = _portalsByChannel();
		foreach (KeyValuePair<int, List<Portal>> entry in channels)
		{
			List<Portal> list = entry.Value;
			for (int i = 0; i < list.Count; ++i)
			{
				m_linkedChannels[list[i]] = entry.Key;
			}
			if (list.Count == 2)
			{
				m_links[list[0]] = list[1];
				m_links[list[1]] = list[0];
			}
		}

		m_bLinksDirty = false;
	}
}
