using System;
using System.Collections.Generic;

namespace Factory.Data
{
	/// <summary>
	/// Maps level object classes to stable numeric ids used when reading their settings from bytes.
	/// </summary>
	public static class TypeFactory
	{
		/// <summary>
		/// Each id constant, its dictionary entry and its fromBinary case must hold the same
		/// number; a new type needs all three.
		/// </summary>
		public const int iBtmMoveTile = 0;

		public const int iBtmBlockBase = 1;

		public const int iBtmBlockSplit = 2;

		public const int iBtmBlockSubActor = 3;

		public const int iBtmBlockBigMama = 4;

		public const int iBtmBlockCanon = 5;

		public const int iBtmBlockCollector = 6;

		public const int iBtmBlockDoorBase = 7;

		public const int iBtmBlockDoorItem = 8;

		public const int iBtmBlockFan = 9;

		public const int iBtmBlockGhostSwitch = 10;

		public const int iBtmBlockKey = 11;

		public const int iBtmBlockLaserBase = 12;

		public const int iBtmBlockLaserMirror = 13;

		public const int iBtmBlockMagnet = 14;

		public const int iBtmBlockManualBreak = 15;

		public const int iBtmBlockManualSwitch = 16;

		public const int iBtmBlockMemory = 17;

		public const int iBtmBlockPaint = 18;

		public const int iBtmBlockPipe = 19;

		public const int iBtmBlockPipeEntrance = 20;

		public const int iBtmBlockProximitySwitch = 21;

		public const int iBtmBlockReceiver = 22;

		public const int iBtmBlockSlime = 23;

		public const int iBtmBlockSlimeRecycler = 24;

		public const int iBtmBlockSwitch = 25;

		public const int iBtmBlockVoid = 26;

		public const int iBtmBlockBattery = 27;

		public const int iBtmBlockElectric = 28;

		public const int iBtmBlockElectricAntenna = 29;

		public const int iBtmBlockElectricLink = 30;

		public const int iBtmBlockInventoryCleaner = 31;

		public const int iBlockSwitchObserver = 32;

		public const int iOrientedBlockWithSwitchElectricBase = 33;

		public const int iCharacter = 34;

		public const int iPsychobot = 35;

		public const int iSlime = 36;

		public const int iRejectArrow = 37;

		public const int iForegroundDecoratorSpawner = 38;

		public const int iScreenBackgroundSpawner = 39;

		public const int iActorBaseRegister = 40;

		public const int iBtmBlockTrigger = 41;

		public const int iInvisibleBlockBase = 42;

		public const int iPlayerSpawn = 43;

		public const int iPortal = 44;

		public const int iPortalExit = 45;

		/// <summary>
		/// Keys are exact runtime types, so a subclass that is not listed has no id of its own.
		/// </summary>
		private static Dictionary<Type, int> typeDictionary = new Dictionary<Type, int>
		{
			{
				typeof(global::BtmMoveTile),
				0
			},
			{
				typeof(global::BtmBlockBase),
				1
			},
			{
				typeof(global::BtmBlockSplit),
				2
			},
			{
				typeof(global::BtmBlockSubActor),
				3
			},
			{
				typeof(global::BtmBlockBigMama),
				4
			},
			{
				typeof(global::BtmBlockCanon),
				5
			},
			{
				typeof(global::BtmBlockCollector),
				6
			},
			{
				typeof(global::BtmBlockDoorBase),
				7
			},
			{
				typeof(global::BtmBlockDoorItem),
				8
			},
			{
				typeof(global::BtmBlockFan),
				9
			},
			{
				typeof(global::BtmBlockGhostSwitch),
				10
			},
			{
				typeof(global::BtmBlockKey),
				11
			},
			{
				typeof(global::BtmBlockLaserBase),
				12
			},
			{
				typeof(global::BtmBlockLaserMirror),
				13
			},
			{
				typeof(global::BtmBlockMagnet),
				14
			},
			{
				typeof(global::BtmBlockManualBreak),
				15
			},
			{
				typeof(global::BtmBlockManualSwitch),
				16
			},
			{
				typeof(global::BtmBlockMemory),
				17
			},
			{
				typeof(global::BtmBlockPaint),
				18
			},
			{
				typeof(global::BtmBlockPipe),
				19
			},
			{
				typeof(global::BtmBlockPipeEntrance),
				20
			},
			{
				typeof(global::BtmBlockProximitySwitch),
				21
			},
			{
				typeof(global::BtmBlockReceiver),
				22
			},
			{
				typeof(global::BtmBlockSlime),
				23
			},
			{
				typeof(global::BtmBlockSlimeRecycler),
				24
			},
			{
				typeof(global::BtmBlockSwitch),
				25
			},
			{
				typeof(global::BtmBlockVoid),
				26
			},
			{
				typeof(global::BtmBlockBattery),
				27
			},
			{
				typeof(global::BtmBlockElectric),
				28
			},
			{
				typeof(global::BtmBlockElectricAntenna),
				29
			},
			{
				typeof(global::BtmBlockElectricLink),
				30
			},
			{
				typeof(global::BtmBlockInventoryCleaner),
				31
			},
			{
				typeof(global::BlockSwitchObserver),
				32
			},
			{
				typeof(global::OrientedBlockWithSwitchElectricBase),
				33
			},
			{
				typeof(global::Character),
				34
			},
			{
				typeof(global::Psychobot),
				35
			},
			{
				typeof(global::Slime),
				36
			},
			{
				typeof(global::RejectArrow),
				37
			},
			{
				typeof(global::ForegroundDecoratorSpawner),
				38
			},
			{
				typeof(global::ScreenBackgroundSpawner),
				39
			},
			{
				typeof(global::ActorBaseRegister),
				40
			},
			{
				typeof(global::BtmBlockTrigger),
				41
			},
			{
				typeof(global::InvisibleBlockBase),
				42
			},
			{
				typeof(global::PlayerSpawn),
				43
			},
			{
				typeof(global::Portal),
				44
			},
			{
				typeof(global::PortalExit),
				45
			}
		};

		/// <summary>
		/// An unregistered type throws KeyNotFoundException rather than returning a default id.
		/// </summary>
		public static int getTypeId(Type _type)
		{
			return TypeFactory.typeDictionary[_type];
		}

		public static int getTypeId(ActorBase _actor)
		{
			return TypeFactory.typeDictionary[_actor.GetType()];
		}

		public static void fromBinary(ActorBase _actor, byte[] _actorBytes)
		{
			TypeFactory.fromBinary(TypeFactory.getTypeId(_actor), _actor, _actorBytes);
		}

		public static void fromBinary(int _actorType, ActorBase _actor, byte[] _actorBytes)
		{
			// Each case casts the actor to its class; an id that does not match the actor's class
			// throws InvalidCastException.
			switch (_actorType)
			{
			case 0:
				BtmMoveTile.fromBinary((global::BtmMoveTile)_actor, _actorBytes);
				break;
			case 1:
				BtmBlockBase.fromBinary((global::BtmBlockBase)_actor, _actorBytes);
				break;
			case 2:
				BtmBlockSplit.fromBinary((global::BtmBlockSplit)_actor, _actorBytes);
				break;
			case 3:
				BtmBlockSubActor.fromBinary((global::BtmBlockSubActor)_actor, _actorBytes);
				break;
			case 4:
				BtmBlockBigMama.fromBinary((global::BtmBlockBigMama)_actor, _actorBytes);
				break;
			case 5:
				BtmBlockCanon.fromBinary((global::BtmBlockCanon)_actor, _actorBytes);
				break;
			case 6:
				BtmBlockCollector.fromBinary((global::BtmBlockCollector)_actor, _actorBytes);
				break;
			case 7:
				BtmBlockDoorBase.fromBinary((global::BtmBlockDoorBase)_actor, _actorBytes);
				break;
			case 8:
				BtmBlockDoorItem.fromBinary((global::BtmBlockDoorItem)_actor, _actorBytes);
				break;
			case 9:
				BtmBlockFan.fromBinary((global::BtmBlockFan)_actor, _actorBytes);
				break;
			case 10:
				BtmBlockGhostSwitch.fromBinary((global::BtmBlockGhostSwitch)_actor, _actorBytes);
				break;
			case 11:
				BtmBlockKey.fromBinary((global::BtmBlockKey)_actor, _actorBytes);
				break;
			case 12:
				BtmBlockLaserBase.fromBinary((global::BtmBlockLaserBase)_actor, _actorBytes);
				break;
			case 13:
				BtmBlockLaserMirror.fromBinary((global::BtmBlockLaserMirror)_actor, _actorBytes);
				break;
			case 14:
				BtmBlockMagnet.fromBinary((global::BtmBlockMagnet)_actor, _actorBytes);
				break;
			case 15:
				BtmBlockManualBreak.fromBinary((global::BtmBlockManualBreak)_actor, _actorBytes);
				break;
			case 16:
				BtmBlockManualSwitch.fromBinary((global::BtmBlockManualSwitch)_actor, _actorBytes);
				break;
			case 17:
				BtmBlockMemory.fromBinary((global::BtmBlockMemory)_actor, _actorBytes);
				break;
			case 18:
				BtmBlockPaint.fromBinary((global::BtmBlockPaint)_actor, _actorBytes);
				break;
			case 19:
				BtmBlockPipe.fromBinary((global::BtmBlockPipe)_actor, _actorBytes);
				break;
			case 20:
				BtmBlockPipeEntrance.fromBinary((global::BtmBlockPipeEntrance)_actor, _actorBytes);
				break;
			case 21:
				BtmBlockProximitySwitch.fromBinary((global::BtmBlockProximitySwitch)_actor, _actorBytes);
				break;
			case 22:
				BtmBlockReceiver.fromBinary((global::BtmBlockReceiver)_actor, _actorBytes);
				break;
			case 23:
				BtmBlockSlime.fromBinary((global::BtmBlockSlime)_actor, _actorBytes);
				break;
			case 24:
				BtmBlockSlimeRecycler.fromBinary((global::BtmBlockSlimeRecycler)_actor, _actorBytes);
				break;
			case 25:
				BtmBlockSwitch.fromBinary((global::BtmBlockSwitch)_actor, _actorBytes);
				break;
			case 26:
				BtmBlockVoid.fromBinary((global::BtmBlockVoid)_actor, _actorBytes);
				break;
			case 27:
				BtmBlockBattery.fromBinary((global::BtmBlockBattery)_actor, _actorBytes);
				break;
			case 28:
				BtmBlockElectric.fromBinary((global::BtmBlockElectric)_actor, _actorBytes);
				break;
			case 29:
				BtmBlockElectricAntenna.fromBinary((global::BtmBlockElectricAntenna)_actor, _actorBytes);
				break;
			case 30:
				BtmBlockElectricLink.fromBinary((global::BtmBlockElectricLink)_actor, _actorBytes);
				break;
			case 31:
				BtmBlockInventoryCleaner.fromBinary((global::BtmBlockInventoryCleaner)_actor, _actorBytes);
				break;
			case 32:
				BlockSwitchObserver.fromBinary((global::BlockSwitchObserver)_actor, _actorBytes);
				break;
			case 33:
				OrientedBlockWithSwitchElectricBase.fromBinary((global::OrientedBlockWithSwitchElectricBase)_actor, _actorBytes);
				break;
			case 34:
				Character.fromBinary((global::Character)_actor, _actorBytes);
				break;
			case 35:
				Psychobot.fromBinary((global::Psychobot)_actor, _actorBytes);
				break;
			case 36:
				Slime.fromBinary((global::Slime)_actor, _actorBytes);
				break;
			case 37:
				RejectArrow.fromBinary((global::RejectArrow)_actor, _actorBytes);
				break;
			case 38:
				ForegroundDecoratorSpawner.fromBinary((global::ForegroundDecoratorSpawner)_actor, _actorBytes);
				break;
			case 39:
				ScreenBackgroundSpawner.fromBinary((global::ScreenBackgroundSpawner)_actor, _actorBytes);
				break;
			case 40:
				ActorBaseRegister.fromBinary((global::ActorBaseRegister)_actor, _actorBytes);
				break;
			case 41:
				BtmBlockTrigger.fromBinary((global::BtmBlockTrigger)_actor, _actorBytes);
				break;
			case 42:
				InvisibleBlockBase.fromBinary((global::InvisibleBlockBase)_actor, _actorBytes);
				break;
			case 43:
				PlayerSpawn.fromBinary((global::PlayerSpawn)_actor, _actorBytes);
				break;
			case 44:
				Portal.fromBinary((global::Portal)_actor, _actorBytes);
				break;
			case 45:
				PortalExit.fromBinary((global::PortalExit)_actor, _actorBytes);
				break;
			default:
				// Ids outside 0 to 45 are rejected here.
				throw new Exception("unknown type " + _actorType);
			}
		}

		/// <summary>
		/// The settings bytes of an actor, written in the layout its reader's fromBinary reads; null
		/// for an actor whose exact type has no id (it is stored without settings).
		/// </summary>
		public static byte[] toBinary(ActorBase _actor)
		{
			int id;
			if (!TypeFactory.typeDictionary.TryGetValue(_actor.GetType(), out id))
			{
				return null;
			}
			return TypeFactory.toBinary(id, _actor);
		}

		public static byte[] toBinary(int _actorType, ActorBase _actor)
		{
			switch (_actorType)
			{
			case 0:
				return BtmMoveTile.toBinary((global::BtmMoveTile)_actor);
			case 1:
				return BtmBlockBase.toBinary((global::BtmBlockBase)_actor);
			case 2:
				return BtmBlockSplit.toBinary((global::BtmBlockSplit)_actor);
			case 3:
				return BtmBlockSubActor.toBinary((global::BtmBlockSubActor)_actor);
			case 4:
				return BtmBlockBigMama.toBinary((global::BtmBlockBigMama)_actor);
			case 5:
				return BtmBlockCanon.toBinary((global::BtmBlockCanon)_actor);
			case 6:
				return BtmBlockCollector.toBinary((global::BtmBlockCollector)_actor);
			case 7:
				return BtmBlockDoorBase.toBinary((global::BtmBlockDoorBase)_actor);
			case 8:
				return BtmBlockDoorItem.toBinary((global::BtmBlockDoorItem)_actor);
			case 9:
				return BtmBlockFan.toBinary((global::BtmBlockFan)_actor);
			case 10:
				return BtmBlockGhostSwitch.toBinary((global::BtmBlockGhostSwitch)_actor);
			case 11:
				return BtmBlockKey.toBinary((global::BtmBlockKey)_actor);
			case 12:
				return BtmBlockLaserBase.toBinary((global::BtmBlockLaserBase)_actor);
			case 13:
				return BtmBlockLaserMirror.toBinary((global::BtmBlockLaserMirror)_actor);
			case 14:
				return BtmBlockMagnet.toBinary((global::BtmBlockMagnet)_actor);
			case 15:
				return BtmBlockManualBreak.toBinary((global::BtmBlockManualBreak)_actor);
			case 16:
				return BtmBlockManualSwitch.toBinary((global::BtmBlockManualSwitch)_actor);
			case 17:
				return BtmBlockMemory.toBinary((global::BtmBlockMemory)_actor);
			case 18:
				return BtmBlockPaint.toBinary((global::BtmBlockPaint)_actor);
			case 19:
				return BtmBlockPipe.toBinary((global::BtmBlockPipe)_actor);
			case 20:
				return BtmBlockPipeEntrance.toBinary((global::BtmBlockPipeEntrance)_actor);
			case 21:
				return BtmBlockProximitySwitch.toBinary((global::BtmBlockProximitySwitch)_actor);
			case 22:
				return BtmBlockReceiver.toBinary((global::BtmBlockReceiver)_actor);
			case 23:
				return BtmBlockSlime.toBinary((global::BtmBlockSlime)_actor);
			case 24:
				return BtmBlockSlimeRecycler.toBinary((global::BtmBlockSlimeRecycler)_actor);
			case 25:
				return BtmBlockSwitch.toBinary((global::BtmBlockSwitch)_actor);
			case 26:
				return BtmBlockVoid.toBinary((global::BtmBlockVoid)_actor);
			case 27:
				return BtmBlockBattery.toBinary((global::BtmBlockBattery)_actor);
			case 28:
				return BtmBlockElectric.toBinary((global::BtmBlockElectric)_actor);
			case 29:
				return BtmBlockElectricAntenna.toBinary((global::BtmBlockElectricAntenna)_actor);
			case 30:
				return BtmBlockElectricLink.toBinary((global::BtmBlockElectricLink)_actor);
			case 31:
				return BtmBlockInventoryCleaner.toBinary((global::BtmBlockInventoryCleaner)_actor);
			case 32:
				return BlockSwitchObserver.toBinary((global::BlockSwitchObserver)_actor);
			case 33:
				return OrientedBlockWithSwitchElectricBase.toBinary((global::OrientedBlockWithSwitchElectricBase)_actor);
			case 34:
				return Character.toBinary((global::Character)_actor);
			case 35:
				return Psychobot.toBinary((global::Psychobot)_actor);
			case 36:
				return Slime.toBinary((global::Slime)_actor);
			case 37:
				return RejectArrow.toBinary((global::RejectArrow)_actor);
			case 38:
				return ForegroundDecoratorSpawner.toBinary((global::ForegroundDecoratorSpawner)_actor);
			case 39:
				return ScreenBackgroundSpawner.toBinary((global::ScreenBackgroundSpawner)_actor);
			case 40:
				return ActorBaseRegister.toBinary((global::ActorBaseRegister)_actor);
			case 41:
				return BtmBlockTrigger.toBinary((global::BtmBlockTrigger)_actor);
			case 42:
				return InvisibleBlockBase.toBinary((global::InvisibleBlockBase)_actor);
			case 43:
				return PlayerSpawn.toBinary((global::PlayerSpawn)_actor);
			case 44:
				return Portal.toBinary((global::Portal)_actor);
			case 45:
				return PortalExit.toBinary((global::PortalExit)_actor);
			default:
				throw new Exception("unknown type " + _actorType);
			}
		}
	}
}
