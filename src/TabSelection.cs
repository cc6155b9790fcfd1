/*
 * Lazily created shared holder of the current chat tab; it raises onTabChanged whenever the tab
 * changes.
 */
using System;
using UnityEngine;

public class TabSelection {

	[Serializable]
	public enum State {
		World,
		Group,
		Personal,
		Custom,
        Update,
	}
	
	private static TabSelection _instance;

	public Action onTabChanged;

	private State mState;

	private TabSelection() { }

	public static TabSelection Get() {
		if (_instance == null) {
			_instance = new TabSelection();
		}
		return _instance;
	}

	public State Current {
		get {
			return mState;
		}
		set {
			// Assigning the current tab again does nothing; the starting value is World.
			if (mState != value) {
				mState = value;
				if (onTabChanged != null) {
					onTabChanged();
				}
			}
		}
	}
}
