/*
 * Holds the game's sound references as inspector-assigned AudioSource and AudioSourceCollection
 * fields, shared through the static Instance property. Awake registers the first instance in the
 * scene, and Instance reports an error if none is registered. The fields have the types that
 * AudioManager's play methods take: single sources for PlayOneShotEffect, PlayIfSilent and
 * PlayLoop, and collections for the overload that picks one variant at random.
 */
using System.Linq;
using UnityEngine;

public class AudioEffects : MonoBehaviour {

	//all the different sounds are declared here as public objects that the designer may drag from inside resources under the audio folder
	
	//GUI related
	public AudioSource guiButtonMenuPress;
	/// <summary>
	/// A field left unassigned stays null; AudioManager's PlayOneShotEffect and PlayIfSilent test
	/// the source first and skip a null one, so a missing sound is silent rather than an exception.
	/// </summary>
	public AudioSource guiButtonSatelliteSelect;
	public AudioSource guiButtonSatelliteNotavailable;
	public AudioSource guiButtonUpgrade;
	public AudioSource guiButtonToggleOn;
	public AudioSource guiButtonToggleOff;
	public AudioSource guiButtonPause;
	public AudioSource guiButtonPlay;
	public AudioSource guiButtonSatelliteSell;
	public AudioSource guiButtonSatelliteRepair;
	public AudioSource guiButtonSatelliteUpgrade;
	public AudioSource guiNotificationAchievement;
	public AudioSource guiNotificationPerfectwave;
	public AudioSource guiNotificationMedal; 
	/// <summary>
	/// PlayOneShotEffect throttles each source by real time: if a source last played at 5.00 s, a
	/// request at 5.05 s fails the check 5.00 &lt; 4.95 and is skipped, while one at 5.20 s plays
	/// and becomes the new time stamp.
	/// </summary>
	public AudioSource waveApproaching;
	public AudioSource waveStarting;
	public AudioSource satelliteDamagewarning;
	
	//Planet and station damaged  -   loop,   object,   number
	public AudioSource habitatPlanetDamaged1;
	public AudioSource habitatPlanetDamaged2;
	public AudioSource habitatPlanetDamaged3;
	/// <summary>
	/// Passed to PlayOneShotEffect(AudioSourceCollection), which plays one entry from the
	/// collection's own audioSources array via GetRandomSource; the numbered fields above are
	/// separate references and do not fill that array.
	/// </summary>
	public AudioSourceCollection habitatPlanetDamagedCollection;	

	public AudioSource habitatStationDamaged1;
	public AudioSource habitatStationDamaged2;
	public AudioSource habitatStationDamaged3;
	public AudioSourceCollection habitatStationDamagedCollection;	
	
	
	//weapons -     object,  number
	public AudioSource weaponsSpaceray1;
	public AudioSource weaponsSpaceray2;
	public AudioSource weaponsSpaceray3;
	/// <summary>
	/// The 0.1 s throttle is keyed per AudioSource, so two different variants drawn from a
	/// collection can play back to back, while the same variant drawn twice within 0.1 s is
	/// skipped.
	/// </summary>
	public AudioSourceCollection weaponsSpacerayCollection;
	
	public AudioSource weaponsCannonFiring1;
	public AudioSource weaponsCannonFiring2;
	public AudioSource weaponsCannonFiring3;
	public AudioSourceCollection weaponsCannonFiringCollection;	
	
	public AudioSource weaponsCannonHit1;
	public AudioSource weaponsCannonHit2;
	public AudioSource weaponsCannonHit3;
	public AudioSourceCollection weaponsCannonHitCollection;
	
	public AudioSource weaponsMissileFiring1;
	public AudioSource weaponsMissileFiring2;
	public AudioSource weaponsMissileFiring3;
	public AudioSourceCollection weaponsMissileFiringCollection;	
	
	/// <summary>
	/// Sources with no matching collection have one clip only, so each play repeats the same sound.
	/// </summary>
	public AudioSource weaponsMissileFlight;
	
	public AudioSource weaponsMissileHit1;
	public AudioSource weaponsMissileHit2;
	public AudioSource weaponsMissileHit3;
	public AudioSourceCollection weaponsMissileHitCollection;

	public AudioSource weaponsChaingunHit1;
	public AudioSource weaponsChaingunHit2;
	public AudioSource weaponsChaingunHit3;
	public AudioSourceCollection weaponsChaingunHitCollection;
	
	public AudioSource weaponsSweeperFiring1;
	public AudioSource weaponsSweeperFiring2;
	public AudioSource weaponsSweeperFiring3;
	public AudioSourceCollection weaponsSweeperFiringCollection;
	
	public AudioSource weaponsBombElectroExplosion;
	public AudioSource weaponsBombAtom;
	
	public AudioSource weaponsGasRocketFiring1;
	public AudioSource weaponsGasRocketFiring2;
	public AudioSource weaponsGasRocketFiring3;
	public AudioSourceCollection weaponsGasRocketFiringCollection;	
	
	public AudioSource weaponsGasRocketFlight;
	
	public AudioSource weaponsGasRocketHit1;
	public AudioSource weaponsGasRocketHit2;
	public AudioSource weaponsGasRocketHit3;
	public AudioSourceCollection weaponsGasRocketHitCollection;	
	
	public AudioSource weaponsWebberFiring1;
	public AudioSource weaponsWebberFiring2;
	public AudioSource weaponsWebberFiring3;
	public AudioSourceCollection weaponsWebberFiringCollection;	
	
	public AudioSource weaponsBeamLinkEstablished1;
	public AudioSource weaponsBeamLinkEstablished2;
	public AudioSource weaponsBeamLinkEstablished3;
	public AudioSourceCollection weaponsBeamLinkEstablishedCollection;
	
	/// <summary>
	/// PlayLoop(AudioSource, parent) treats such a field as a prefab: it instantiates a copy of its
	/// GameObject under the given parent, plays the copy and returns it, and it raises an
	/// AssertUtility error if the source's loop flag is not set.
	/// </summary>
	public AudioSource weaponsBeamLinkActive; //loop
	
	public AudioSource weaponsBeamLinkHit1;
	public AudioSource weaponsBeamLinkHit2;
	public AudioSource weaponsBeamLinkHit3;
	public AudioSourceCollection weaponsBeamLinkHitCollection;
	
	//Energy mine, blackhole and doomsday device
	public AudioSource weaponsEnergyMineFire;
	public AudioSource weaponsEnergyMineDisappear;
	/// <summary>
	/// Loop copies started through PlayLoop are paused and resumed on GameTimePausedEvent, and Stop
	/// or EndLoop on the returned copy destroys its GameObject.
	/// </summary>
	public AudioSource weaponsEnergyMineActive;//loop
	public AudioSource weaponsEnergyMineHit;
	
	public AudioSource weaponsBlackholeCreated;
	public AudioSource weaponsBlackholeActive;//loop
	public AudioSource weaponsBlackholeDisappear;
	
	public AudioSource weaponsDoomsdayDeviceArming;
	public AudioSource weaponsDoomsdayDeviceArmed;
	public AudioSource weaponsDoomsdayDeviceFire;
	
	//Station active -   loop
	public AudioSource generatorsSolarGenerate;
	public AudioSource generatorsPlasmaGenerate;
	public AudioSource generatorsAtomicGenerate;
	public AudioSource stationsRepairWorking;
	public AudioSource stationsResearchWorking;
	public AudioSource stationsRadarWorking;
	public AudioSource stationsShieldWorking;
	
	//Destruction -  object
	public AudioSource satelliteGeneratorExplosion;
	public AudioSource satelliteStationExplosion;
	public AudioSource satelliteWeaponExplosion;
	
	public AudioSource effectsDestructionRayweapon1;
	public AudioSource effectsDestructionRayweapon2;
	public AudioSource effectsDestructionRayweapon3;
	public AudioSourceCollection effectsDestructionRayweaponCollection;
	
	public AudioSource effectsDestructionBlackhole;
	
	//Drone  A
	public AudioSource enemiesDroneADeathray;
	public AudioSource enemiesDroneAExplosion1;
	public AudioSource enemiesDroneAExplosion2;
	public AudioSource enemiesDroneAExplosion3;
	public AudioSourceCollection enemiesDroneAExplosionCollection;
	
	//Abductor  A
	public AudioSource enemiesAbductorARay; //loop
	public AudioSource enemiesAbductorAScream1;
	public AudioSource enemiesAbductorAScream2;
	public AudioSource enemiesAbductorAScream3;
	public AudioSource enemiesAbductorAScream4;
	/// <summary>
	/// The number of variants a collection picks from is the length of its audioSources array, not
	/// the number of fields here, so four scream fields and three explosion fields need not match
	/// their collections.
	/// </summary>
	public AudioSourceCollection enemiesAbductorAScreamCollection;
	public AudioSource enemiesAbductorAExplosion1;
	public AudioSource enemiesAbductorAExplosion2;
	public AudioSource enemiesAbductorAExplosion3;
	public AudioSourceCollection enemiesAbductorAExplosionCollection;
	public AudioSource enemiesAbductorAEscape;
	
	//Saucer  A
	public AudioSource enemiesSaucerADeathray;
	public AudioSource enemiesSaucerAExplosion1;
	public AudioSource enemiesSaucerAExplosion2;
	public AudioSource enemiesSaucerAExplosion3;
	public AudioSourceCollection enemiesSaucerAExplosionCollection;
	
	//Bomber  A
	public AudioSource enemiesBomberATorpedoLaunch;
	public AudioSource enemiesBomberATorpedoFlight; //loop
	public AudioSource enemiesBomberAExplosion1;
	public AudioSource enemiesBomberAExplosion2;
	public AudioSourceCollection enemiesBomberAExplosionCollection;
	
	//Mothership  A
	public AudioSource enemiesMorthershipAAttacking; //loop
	public AudioSource enemiesMothershipAMoving; //loop
	public AudioSource enemiesMothershipASpawn;
	public AudioSource enemiesMothershipARetreating;  //loop
	
	public AudioSource enemiesMothershipATorpedoLaunch;
	public AudioSource enemiesMothershipATorpedoFlight; //loop
	public AudioSource enemiesMothershipADeathray;
	public AudioSource enemiesMothershipADamaged;//loop
	public AudioSource enemiesMothershipAExplosion;
	
	//Kamikazoid  B
	public AudioSource enemiesKamikazoidBAttack;
	public AudioSource enemiesKamikazoidBAttackExplosion;
	public AudioSource enemiesKamikazoidBExplosion1;
	public AudioSource enemiesKamikazoidBExplosion2;
	public AudioSource enemiesKamikazoidBExplosion3;
	public AudioSourceCollection enemiesKamikazoidBExplosionCollection;
	
	//Lens  B
	public AudioSource enemiesLensBRay;
	public AudioSource enemiesLensBExplosion1;
	public AudioSource enemiesLensBExplosion2;
	public AudioSource enemiesLensBExplosion3;
	public AudioSourceCollection enemiesLensBExplosionCollection;
	
	//Lancer B
	public AudioSource enemiesLancerBLance;
	public AudioSource enemiesLancerBExplosion1;
	public AudioSource enemiesLancerBExplosion2;
	public AudioSource enemiesLancerBExplosion3;
	public AudioSourceCollection enemiesLancerBExplosionCollection;
	
	//Amp  B
	public AudioSource enemiesAmpBAmplify;
	public AudioSource enemiesAmpBRay; //loop
	public AudioSource enemiesAmpBExplosion1;
	public AudioSource enemiesAmpBExplosion2;
	public AudioSource enemiesAmpBExplosion3;
	public AudioSourceCollection enemiesAmpBExplosionCollection;
	
	//Mothership  B
	public AudioSource enemiesMorthershipBAttacking;//loop
	public AudioSource enemiesMothershipBMoving;//loop
	public AudioSource enemiesMothershipBSpawn;
	public AudioSource enemiesMothershipBRetreating;//loop

	public AudioSource enemiesMothershipBLance;
	public AudioSource enemiesMothershipBRay;//loop
	public AudioSource enemiesMothershipBDamaged;//loop
	public AudioSource enemiesMothershipBExplosion;
	
	
	//Parasite C
	public AudioSource enemiesParasiteCExplosion1;
	public AudioSource enemiesParasiteCExplosion2;
	public AudioSource enemiesParasiteCExplosion3;
	public AudioSourceCollection enemiesParasiteCExplosionCollection;
	public AudioSource enemiesParasiteCAttack;
	
	//Breeder C
	public AudioSource enemiesBreederCExplosion;
	public AudioSource enemiesBreederCAttack;
	
	//Soldier C
	public AudioSource enemiesSoldierCEnergy; //loop
	public AudioSource enemiesSoldierCShield; //loop
	public AudioSource enemiesSoldierCExplosion1;
	public AudioSource enemiesSoldierCExplosion2;
	public AudioSourceCollection enemiesSoldierCExplosionCollection;
	
	//General C
	public AudioSource enemiesGeneralCSiren; //loop
	public AudioSource enemiesGeneralCEnergy; //loop
	public AudioSource enemiesGeneralCExplosion1;
	public AudioSource enemiesGeneralCExplosion2;
	public AudioSource enemiesGeneralCExplosion3;
	public AudioSourceCollection enemiesGeneralCExplosionCollection;
	
	//Mothership C
	public AudioSource enemiesMorthershipCAttacking;
	public AudioSource enemiesMothershipCMoving;
	public AudioSource enemiesMothershipCSpawn;
	public AudioSource enemiesMothershipCRetreating;  //loop
	
	public AudioSource enemiesMothershipCTorpedoLaunch;
	public AudioSource enemiesMothershipCTorpedoFlight; //loop
	public AudioSource enemiesMothershipCEnergy; //loop
	public AudioSource enemiesMothershipCDamaged;//loop
	public AudioSource enemiesMothershipCExplosion;
	
	//Asteroids
	public AudioSource enemiesAsteroidExplosion1;
	public AudioSource enemiesAsteroidExplosion2;
	/// <summary>
	/// With two entries in the collection, Random.Range(0, 2) returns 0 or 1, since the integer
	/// form excludes the upper bound.
	/// </summary>
	public AudioSourceCollection enemiesAsteroidExplosionCollection;
	public AudioSource enemiesAsteroidHit;


	/// <summary>
	/// The first AudioEffects to wake becomes the shared instance; a later one reports an error but
	/// stays in the scene, and instance keeps pointing at the first.
	/// </summary>
	void Awake () {
		if (instance != null) {
			AssertUtility.Error("You can have only one AudioEffects instance in the scene");
		} else {
			instance = this;
		}
	}	
	
	/// <summary>
	/// Set only in Awake and never cleared in this class.
	/// </summary>
	private static AudioEffects instance = null;

	/// <summary>
	/// If nothing is registered, or the registered object has been destroyed (Unity's null test is
	/// true for both), this reports an error and still returns that value, so callers get null
	/// after the report.
	/// </summary>
	public static AudioEffects Instance {
		get {
			if (!instance) {
				AssertUtility.Error("AudioEffects instance is not valid. AudioEffects is probably missing from the scene.");
			}
			
			return instance;
		}
	}
	
}
