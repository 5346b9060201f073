/*
 * Routes actor settings records to each actor type's reader class by an integer id. The dictionary
 * maps an actor's exact runtime type to its id, and the two switches map that id to the matching
 * static fromBinary or toBinary in this namespace, casting the actor to its global:: class.
 * Reading by actor throws for an unlisted type, while writing by actor returns null for one. The
 * overloads that take an id skip the lookup, so the caller's id must match the actor's type or the
 * cast throws.
 */
using System;
using System.Collections.Generic;

namespace Factory.Data
{
	public static class TypeFactory
	{
		/// <summary>
		/// Each id constant names its type in the dictionary and in the fromBinary and toBinary
		/// switches; a new type needs all three.
		/// </summary>
		public const int iBtmMoveTile = 0;

		/// <summary>
		/// Ids run from 0 to 45 with no gap or repeat, and each is a case label in both switches,
		/// so two equal values would not compile there.
		/// </summary>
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

		/// <summary>
		/// A battery at id 27 writes through its own reader, which reuses the BtmBlockElectric
		/// writer for the tail of its record, so the electric layout also shapes this record.
		/// </summary>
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

		/// <summary>
		/// ActorBaseRegister at 40 and BlockSwitchObserver at 32 both use the stick-only four-byte
		/// layout of BtmBlockBase at id 1.
		/// </summary>
		public const int iActorBaseRegister = 40;

		public const int iBtmBlockTrigger = 41;

		public const int iInvisibleBlockBase = 42;

		public const int iPlayerSpawn = 43;

		public const int iPortal = 44;

		/// <summary>
		/// 45 is the highest id in use, so the default cases throw for any id above it or below 0.
		/// </summary>
		public const int iPortalExit = 45;

		/// <summary>
		/// Keyed by exact runtime type, so a subclass of a listed actor has no entry of its own.
		/// The collection initializer calls Add, so a repeated type would throw when the class is
		/// first initialized.
		/// </summary>
		private static Dictionary<Type, int> typeDictionary = new Dictionary<Type, int>
		{
			{
				typeof(global::BtmMoveTile),
				iBtmMoveTile
			},
			{
				typeof(global::BtmBlockBase),
				iBtmBlockBase
			},
			{
				typeof(global::BtmBlockSplit),
				iBtmBlockSplit
			},
			{
				typeof(global::BtmBlockSubActor),
				iBtmBlockSubActor
			},
			{
				typeof(global::BtmBlockBigMama),
				iBtmBlockBigMama
			},
			{
				typeof(global::BtmBlockCanon),
				iBtmBlockCanon
			},
			{
				typeof(global::BtmBlockCollector),
				iBtmBlockCollector
			},
			{
				typeof(global::BtmBlockDoorBase),
				iBtmBlockDoorBase
			},
			{
				typeof(global::BtmBlockDoorItem),
				iBtmBlockDoorItem
			},
			{
				typeof(global::BtmBlockFan),
				iBtmBlockFan
			},
			{
				typeof(global::BtmBlockGhostSwitch),
				iBtmBlockGhostSwitch
			},
			{
				typeof(global::BtmBlockKey),
				iBtmBlockKey
			},
			{
				typeof(global::BtmBlockLaserBase),
				iBtmBlockLaserBase
			},
			{
				typeof(global::BtmBlockLaserMirror),
				iBtmBlockLaserMirror
			},
			{
				typeof(global::BtmBlockMagnet),
				iBtmBlockMagnet
			},
			{
				typeof(global::BtmBlockManualBreak),
				iBtmBlockManualBreak
			},
			{
				typeof(global::BtmBlockManualSwitch),
				iBtmBlockManualSwitch
			},
			{
				typeof(global::BtmBlockMemory),
				iBtmBlockMemory
			},
			{
				typeof(global::BtmBlockPaint),
				iBtmBlockPaint
			},
			{
				typeof(global::BtmBlockPipe),
				iBtmBlockPipe
			},
			{
				typeof(global::BtmBlockPipeEntrance),
				iBtmBlockPipeEntrance
			},
			{
				typeof(global::BtmBlockProximitySwitch),
				iBtmBlockProximitySwitch
			},
			{
				typeof(global::BtmBlockReceiver),
				iBtmBlockReceiver
			},
			{
				typeof(global::BtmBlockSlime),
				iBtmBlockSlime
			},
			{
				typeof(global::BtmBlockSlimeRecycler),
				iBtmBlockSlimeRecycler
			},
			{
				typeof(global::BtmBlockSwitch),
				iBtmBlockSwitch
			},
			{
				typeof(global::BtmBlockVoid),
				iBtmBlockVoid
			},
			{
				typeof(global::BtmBlockBattery),
				iBtmBlockBattery
			},
			{
				typeof(global::BtmBlockElectric),
				iBtmBlockElectric
			},
			{
				typeof(global::BtmBlockElectricAntenna),
				iBtmBlockElectricAntenna
			},
			{
				typeof(global::BtmBlockElectricLink),
				iBtmBlockElectricLink
			},
			{
				typeof(global::BtmBlockInventoryCleaner),
				iBtmBlockInventoryCleaner
			},
			{
				typeof(global::BlockSwitchObserver),
				iBlockSwitchObserver
			},
			{
				typeof(global::OrientedBlockWithSwitchElectricBase),
				iOrientedBlockWithSwitchElectricBase
			},
			{
				typeof(global::Character),
				iCharacter
			},
			{
				typeof(global::Psychobot),
				iPsychobot
			},
			{
				typeof(global::Slime),
				iSlime
			},
			{
				typeof(global::RejectArrow),
				iRejectArrow
			},
			{
				typeof(global::ForegroundDecoratorSpawner),
				iForegroundDecoratorSpawner
			},
			{
				typeof(global::ScreenBackgroundSpawner),
				iScreenBackgroundSpawner
			},
			{
				typeof(global::ActorBaseRegister),
				iActorBaseRegister
			},
			{
				typeof(global::BtmBlockTrigger),
				iBtmBlockTrigger
			},
			{
				typeof(global::InvisibleBlockBase),
				iInvisibleBlockBase
			},
			{
				typeof(global::PlayerSpawn),
				iPlayerSpawn
			},
			{
				typeof(global::Portal),
				iPortal
			},
			{
				typeof(global::PortalExit),
				iPortalExit
			}
		};

		/// <summary>
		/// Throws KeyNotFoundException for an unlisted type and does not fall back to a base type.
		/// </summary>
		public static int getTypeId(Type _type)
		{
			return TypeFactory.typeDictionary[_type];
		}

		/// <summary>
		/// Uses GetType, which gives the runtime type rather than the declared one: an actor held
		/// as ActorBase but created as a BtmBlockBattery yields 27.
		/// </summary>
		public static int getTypeId(ActorBase _actor)
		{
			return TypeFactory.typeDictionary[_actor.GetType()];
		}

		/// <summary>
		/// Looks up the id first, so an unlisted actor fails with KeyNotFoundException before any
		/// bytes are read.
		/// </summary>
		public static void fromBinary(ActorBase _actor, byte[] _actorBytes)
		{
			TypeFactory.fromBinary(TypeFactory.getTypeId(_actor), _actor, _actorBytes);
		}

		/// <summary>
		/// Hands the whole array to the reader, and readers such as BtmBlockBattery's read from
		/// offset 0. The caller must pass this actor's record alone, at least as long as that
		/// reader's layout, or BitConverter throws.
		/// </summary>
		public static void fromBinary(int _actorType, ActorBase _actor, byte[] _actorBytes)
		{
			switch (_actorType)
			{
			// Each case casts to the class of its id, so an actor of another class with this id
			// throws InvalidCastException instead of being read with the wrong layout.
			case iBtmMoveTile:
				BtmMoveTile.fromBinary((global::BtmMoveTile)_actor, _actorBytes);
				break;
			// Unqualified names resolve first to this namespace, so BtmBlockBase here is the
			// reader of four stick bytes, while global::BtmBlockBase is the actor.
			case iBtmBlockBase:
				BtmBlockBase.fromBinary((global::BtmBlockBase)_actor, _actorBytes);
				break;
			case iBtmBlockSplit:
				BtmBlockSplit.fromBinary((global::BtmBlockSplit)_actor, _actorBytes);
				break;
			case iBtmBlockSubActor:
				BtmBlockSubActor.fromBinary((global::BtmBlockSubActor)_actor, _actorBytes);
				break;
			case iBtmBlockBigMama:
				BtmBlockBigMama.fromBinary((global::BtmBlockBigMama)_actor, _actorBytes);
				break;
			case iBtmBlockCanon:
				BtmBlockCanon.fromBinary((global::BtmBlockCanon)_actor, _actorBytes);
				break;
			case iBtmBlockCollector:
				BtmBlockCollector.fromBinary((global::BtmBlockCollector)_actor, _actorBytes);
				break;
			case iBtmBlockDoorBase:
				BtmBlockDoorBase.fromBinary((global::BtmBlockDoorBase)_actor, _actorBytes);
				break;
			case iBtmBlockDoorItem:
				BtmBlockDoorItem.fromBinary((global::BtmBlockDoorItem)_actor, _actorBytes);
				break;
			case iBtmBlockFan:
				BtmBlockFan.fromBinary((global::BtmBlockFan)_actor, _actorBytes);
				break;
			case iBtmBlockGhostSwitch:
				BtmBlockGhostSwitch.fromBinary((global::BtmBlockGhostSwitch)_actor, _actorBytes);
				break;
			case iBtmBlockKey:
				BtmBlockKey.fromBinary((global::BtmBlockKey)_actor, _actorBytes);
				break;
			case iBtmBlockLaserBase:
				BtmBlockLaserBase.fromBinary((global::BtmBlockLaserBase)_actor, _actorBytes);
				break;
			case iBtmBlockLaserMirror:
				BtmBlockLaserMirror.fromBinary((global::BtmBlockLaserMirror)_actor, _actorBytes);
				break;
			case iBtmBlockMagnet:
				BtmBlockMagnet.fromBinary((global::BtmBlockMagnet)_actor, _actorBytes);
				break;
			case iBtmBlockManualBreak:
				BtmBlockManualBreak.fromBinary((global::BtmBlockManualBreak)_actor, _actorBytes);
				break;
			case iBtmBlockManualSwitch:
				BtmBlockManualSwitch.fromBinary((global::BtmBlockManualSwitch)_actor, _actorBytes);
				break;
			case iBtmBlockMemory:
				BtmBlockMemory.fromBinary((global::BtmBlockMemory)_actor, _actorBytes);
				break;
			case iBtmBlockPaint:
				BtmBlockPaint.fromBinary((global::BtmBlockPaint)_actor, _actorBytes);
				break;
			case iBtmBlockPipe:
				BtmBlockPipe.fromBinary((global::BtmBlockPipe)_actor, _actorBytes);
				break;
			case iBtmBlockPipeEntrance:
				BtmBlockPipeEntrance.fromBinary((global::BtmBlockPipeEntrance)_actor, _actorBytes);
				break;
			case iBtmBlockProximitySwitch:
				BtmBlockProximitySwitch.fromBinary((global::BtmBlockProximitySwitch)_actor, _actorBytes);
				break;
			case iBtmBlockReceiver:
				BtmBlockReceiver.fromBinary((global::BtmBlockReceiver)_actor, _actorBytes);
				break;
			case iBtmBlockSlime:
				BtmBlockSlime.fromBinary((global::BtmBlockSlime)_actor, _actorBytes);
				break;
			case iBtmBlockSlimeRecycler:
				BtmBlockSlimeRecycler.fromBinary((global::BtmBlockSlimeRecycler)_actor, _actorBytes);
				break;
			case iBtmBlockSwitch:
				BtmBlockSwitch.fromBinary((global::BtmBlockSwitch)_actor, _actorBytes);
				break;
			case iBtmBlockVoid:
				BtmBlockVoid.fromBinary((global::BtmBlockVoid)_actor, _actorBytes);
				break;
			// Example: id 27 with a 14-byte record sets StartsCharged from byte 0, ToggleFreq from
			// bytes 2 to 5 and StickW from byte 13.
			case iBtmBlockBattery:
				BtmBlockBattery.fromBinary((global::BtmBlockBattery)_actor, _actorBytes);
				break;
			case iBtmBlockElectric:
				BtmBlockElectric.fromBinary((global::BtmBlockElectric)_actor, _actorBytes);
				break;
			case iBtmBlockElectricAntenna:
				BtmBlockElectricAntenna.fromBinary((global::BtmBlockElectricAntenna)_actor, _actorBytes);
				break;
			case iBtmBlockElectricLink:
				BtmBlockElectricLink.fromBinary((global::BtmBlockElectricLink)_actor, _actorBytes);
				break;
			case iBtmBlockInventoryCleaner:
				BtmBlockInventoryCleaner.fromBinary((global::BtmBlockInventoryCleaner)_actor, _actorBytes);
				break;
			// This record holds stick flags alone, so 4 bytes are enough. A shorter array makes
			// BitConverter throw.
			case iBlockSwitchObserver:
				BlockSwitchObserver.fromBinary((global::BlockSwitchObserver)_actor, _actorBytes);
				break;
			case iOrientedBlockWithSwitchElectricBase:
				OrientedBlockWithSwitchElectricBase.fromBinary((global::OrientedBlockWithSwitchElectricBase)_actor, _actorBytes);
				break;
			case iCharacter:
				Character.fromBinary((global::Character)_actor, _actorBytes);
				break;
			case iPsychobot:
				Psychobot.fromBinary((global::Psychobot)_actor, _actorBytes);
				break;
			case iSlime:
				Slime.fromBinary((global::Slime)_actor, _actorBytes);
				break;
			case iRejectArrow:
				RejectArrow.fromBinary((global::RejectArrow)_actor, _actorBytes);
				break;
			case iForegroundDecoratorSpawner:
				ForegroundDecoratorSpawner.fromBinary((global::ForegroundDecoratorSpawner)_actor, _actorBytes);
				break;
			case iScreenBackgroundSpawner:
				ScreenBackgroundSpawner.fromBinary((global::ScreenBackgroundSpawner)_actor, _actorBytes);
				break;
			// Bytes past offset 3 are never read here, so a longer array is accepted.
			case iActorBaseRegister:
				ActorBaseRegister.fromBinary((global::ActorBaseRegister)_actor, _actorBytes);
				break;
			case iBtmBlockTrigger:
				BtmBlockTrigger.fromBinary((global::BtmBlockTrigger)_actor, _actorBytes);
				break;
			case iInvisibleBlockBase:
				InvisibleBlockBase.fromBinary((global::InvisibleBlockBase)_actor, _actorBytes);
				break;
			case iPlayerSpawn:
				PlayerSpawn.fromBinary((global::PlayerSpawn)_actor, _actorBytes);
				break;
			case iPortal:
				Portal.fromBinary((global::Portal)_actor, _actorBytes);
				break;
			case iPortalExit:
				PortalExit.fromBinary((global::PortalExit)_actor, _actorBytes);
				break;
			// Reached for any id outside 0 to 45; the message carries the id, for example "unknown
			// type 46".
			default:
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
			// Uses TryGetValue rather than getTypeId, whose indexer would throw for the same type.
			if (!TypeFactory.typeDictionary.TryGetValue(_actor.GetType(), out id))
			{
				return null;
			}
			// Delegates with the id it found, so the same cast and writer run as in a direct call
			// with that id.
			return TypeFactory.toBinary(id, _actor);
		}

		/// <summary>
		/// Returns the array the writer builds, so its length depends on the type: 4 bytes for
		/// stick-only records such as BtmBlockBase and 14 for a battery.
		/// </summary>
		public static byte[] toBinary(int _actorType, ActorBase _actor)
		{
			// Nothing here checks the id against the actor's type; only the cast in each case
			// does.
			switch (_actorType)
			{
			// These cases mirror the fromBinary switch one to one. Each writer must emit the
			// layout its fromBinary counterpart reads, or a round trip misreads the fields.
			case iBtmMoveTile:
				return BtmMoveTile.toBinary((global::BtmMoveTile)_actor);
			// Writes N, S, E and W as one byte each, because BitConverter.GetBytes of a bool gives
			// a single byte, 1 for true and 0 for false.
			case iBtmBlockBase:
				return BtmBlockBase.toBinary((global::BtmBlockBase)_actor);
			case iBtmBlockSplit:
				return BtmBlockSplit.toBinary((global::BtmBlockSplit)_actor);
			case iBtmBlockSubActor:
				return BtmBlockSubActor.toBinary((global::BtmBlockSubActor)_actor);
			case iBtmBlockBigMama:
				return BtmBlockBigMama.toBinary((global::BtmBlockBigMama)_actor);
			case iBtmBlockCanon:
				return BtmBlockCanon.toBinary((global::BtmBlockCanon)_actor);
			case iBtmBlockCollector:
				return BtmBlockCollector.toBinary((global::BtmBlockCollector)_actor);
			case iBtmBlockDoorBase:
				return BtmBlockDoorBase.toBinary((global::BtmBlockDoorBase)_actor);
			case iBtmBlockDoorItem:
				return BtmBlockDoorItem.toBinary((global::BtmBlockDoorItem)_actor);
			case iBtmBlockFan:
				return BtmBlockFan.toBinary((global::BtmBlockFan)_actor);
			case iBtmBlockGhostSwitch:
				return BtmBlockGhostSwitch.toBinary((global::BtmBlockGhostSwitch)_actor);
			case iBtmBlockKey:
				return BtmBlockKey.toBinary((global::BtmBlockKey)_actor);
			case iBtmBlockLaserBase:
				return BtmBlockLaserBase.toBinary((global::BtmBlockLaserBase)_actor);
			case iBtmBlockLaserMirror:
				return BtmBlockLaserMirror.toBinary((global::BtmBlockLaserMirror)_actor);
			case iBtmBlockMagnet:
				return BtmBlockMagnet.toBinary((global::BtmBlockMagnet)_actor);
			case iBtmBlockManualBreak:
				return BtmBlockManualBreak.toBinary((global::BtmBlockManualBreak)_actor);
			case iBtmBlockManualSwitch:
				return BtmBlockManualSwitch.toBinary((global::BtmBlockManualSwitch)_actor);
			case iBtmBlockMemory:
				return BtmBlockMemory.toBinary((global::BtmBlockMemory)_actor);
			case iBtmBlockPaint:
				return BtmBlockPaint.toBinary((global::BtmBlockPaint)_actor);
			case iBtmBlockPipe:
				return BtmBlockPipe.toBinary((global::BtmBlockPipe)_actor);
			case iBtmBlockPipeEntrance:
				return BtmBlockPipeEntrance.toBinary((global::BtmBlockPipeEntrance)_actor);
			case iBtmBlockProximitySwitch:
				return BtmBlockProximitySwitch.toBinary((global::BtmBlockProximitySwitch)_actor);
			case iBtmBlockReceiver:
				return BtmBlockReceiver.toBinary((global::BtmBlockReceiver)_actor);
			case iBtmBlockSlime:
				return BtmBlockSlime.toBinary((global::BtmBlockSlime)_actor);
			case iBtmBlockSlimeRecycler:
				return BtmBlockSlimeRecycler.toBinary((global::BtmBlockSlimeRecycler)_actor);
			case iBtmBlockSwitch:
				return BtmBlockSwitch.toBinary((global::BtmBlockSwitch)_actor);
			case iBtmBlockVoid:
				return BtmBlockVoid.toBinary((global::BtmBlockVoid)_actor);
			// Example: a battery that starts charged with ToggleFreq 0.5 gets byte 0 set to 1 and
			// the float's four bytes at 2 to 5, in the machine's byte order.
			case iBtmBlockBattery:
				return BtmBlockBattery.toBinary((global::BtmBlockBattery)_actor);
			case iBtmBlockElectric:
				return BtmBlockElectric.toBinary((global::BtmBlockElectric)_actor);
			case iBtmBlockElectricAntenna:
				return BtmBlockElectricAntenna.toBinary((global::BtmBlockElectricAntenna)_actor);
			case iBtmBlockElectricLink:
				return BtmBlockElectricLink.toBinary((global::BtmBlockElectricLink)_actor);
			case iBtmBlockInventoryCleaner:
				return BtmBlockInventoryCleaner.toBinary((global::BtmBlockInventoryCleaner)_actor);
			// This and ActorBaseRegister both return the four stick bytes of
			// BtmBlockBase.toBinary, matching their four-byte readers.
			case iBlockSwitchObserver:
				return BlockSwitchObserver.toBinary((global::BlockSwitchObserver)_actor);
			case iOrientedBlockWithSwitchElectricBase:
				return OrientedBlockWithSwitchElectricBase.toBinary((global::OrientedBlockWithSwitchElectricBase)_actor);
			case iCharacter:
				return Character.toBinary((global::Character)_actor);
			case iPsychobot:
				return Psychobot.toBinary((global::Psychobot)_actor);
			case iSlime:
				return Slime.toBinary((global::Slime)_actor);
			case iRejectArrow:
				return RejectArrow.toBinary((global::RejectArrow)_actor);
			case iForegroundDecoratorSpawner:
				return ForegroundDecoratorSpawner.toBinary((global::ForegroundDecoratorSpawner)_actor);
			case iScreenBackgroundSpawner:
				return ScreenBackgroundSpawner.toBinary((global::ScreenBackgroundSpawner)_actor);
			case iActorBaseRegister:
				return ActorBaseRegister.toBinary((global::ActorBaseRegister)_actor);
			case iBtmBlockTrigger:
				return BtmBlockTrigger.toBinary((global::BtmBlockTrigger)_actor);
			case iInvisibleBlockBase:
				return InvisibleBlockBase.toBinary((global::InvisibleBlockBase)_actor);
			case iPlayerSpawn:
				return PlayerSpawn.toBinary((global::PlayerSpawn)_actor);
			case iPortal:
				return Portal.toBinary((global::Portal)_actor);
			case iPortalExit:
				return PortalExit.toBinary((global::PortalExit)_actor);
			// toBinary(ActorBase) returns null for an unknown type, but an unknown id here throws.
			default:
				throw new Exception("unknown type " + _actorType);
			}
		}
	}
}
