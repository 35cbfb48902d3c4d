/*
 * Groups the configured lists of tap, drag, super swipe and swipe challenge settings; the
 * constructor starts each list empty, so none is null until replaced.
 */
using System.Collections.Generic;

using UnityEngine;


public class QTESettings {
    public List<QTETapSettings> qteTapSettingsList { get; set; }
    public List<QTEDragSettings> qteDragSettingsList { get; set; }
    public List<QTESuperSwipeSettings> qteSuperSwipeSettingsList { get; set; }
    public List<QTESwipeSettings> qteSwipeSettingsList { get; set; }
	
	public QTESettings() {
		qteTapSettingsList = new List<QTETapSettings>();
		qteDragSettingsList = new List<QTEDragSettings>();
		qteSuperSwipeSettingsList = new List<QTESuperSwipeSettings>();
		qteSwipeSettingsList = new List<QTESwipeSettings>();
	}
}
