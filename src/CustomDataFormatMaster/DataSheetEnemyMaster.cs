/*
 * Holds a list of EnemyAttackMaster rows; having no initializer, the list is null until it is
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using CustomDataFormat;

namespace CustomDataFormatMaster {
	public class DataSheetEnemyMaster
	{
		public List<EnemyAttackMaster> enemyAttackMaster;

    }
}
