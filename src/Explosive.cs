/*
 * Base class for objects that explode. It holds the explosion prefabs, force and radius, and
 * offers passes that damage and push creatures, kill the hero and shatter walls. DestroyEnviorment
 * is the usual entry point: it runs the visual effect, then walls, hero and all actors, in that
 * order. Subclasses call it or pick single passes. Each area pass compares straight-line distance
 * from this object's position against destroyRadius.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosive : BaseBehaviour {
	
	public GameObject[] explosions;
	public float explosionPower = 10000f;
	public float destroyRadius = 20f;
		
	/// <summary>
	/// Destroy electriks in area
	/// </summary>
	protected virtual void DestroyElectrics()
	{
		foreach(GameObject electricGo in AppRoot.Instance.SceneActors.Electrics)
		{
			
			if(Vector3.Distance(transform.position, electricGo.transform.position) < destroyRadius)
			{
                // Each listed object is expected to carry an ICreature component and a rigidbody.
                // Damage equals explosionPower.
                ICreature creature = (ICreature)electricGo.GetComponent(typeof(ICreature));
                creature.Damage(explosionPower);

				electricGo.rigidbody.AddExplosionForce(explosionPower, transform.position, destroyRadius);
			}			
		}
	}
	
	/// <summary>
	/// Destroy drones in area
	/// </summary>
	protected virtual void DestroyDrons()
	{
        foreach (GameObject droneGo in AppRoot.Instance.SceneActors.Drones)
		{
			if(Vector3.Distance(transform.position, droneGo.transform.position) < destroyRadius)
			{
                ICreature creature = (ICreature)droneGo.GetComponent(typeof(ICreature));
                creature.Damage(explosionPower);

				droneGo.rigidbody.AddExplosionForce(explosionPower, transform.position, destroyRadius);
			}
        }
	}
	
	/// <summary>
	/// Destroy any game objects in area
	/// </summary>
	protected virtual void DestroyAllActors()
	{
		// Enumerates the SceneActors object itself rather than one typed list, applying the same
		// damage and push to every actor in range.
		foreach(GameObject actorGo in AppRoot.Instance.SceneActors)
		{
			if(Vector3.Distance(transform.position, actorGo.transform.position) < destroyRadius)
			{
                ICreature creature = (ICreature)actorGo.GetComponent(typeof(ICreature));
                creature.Damage(explosionPower);
				actorGo.rigidbody.AddExplosionForce(explosionPower, transform.position, destroyRadius);
			}
		}
	}
	
	/// <summary>
	/// Destroy hero
	/// </summary>
	protected virtual void DestroyHero()
	{
        if (AppRoot.Instance.MainHero != null)
        {
            // This push is applied before the range check, so the hero is pushed whether or not
            // the kill condition below holds.
            AppRoot.Instance.MainHero.rigidbody.AddExplosionForce(explosionPower, transform.position, destroyRadius);

            if (Vector3.Distance(AppRoot.Instance.MainHero.position, transform.position) < destroyRadius)
            {
                // The mask holds only the LevelCollider layer bit. The hero dies only when no
                // level geometry lies on the straight line between the blast and the hero, so a
                // wall between them shields the hero.
                int layer = 1 << LayerMask.NameToLayer("LevelCollider");

                if (!Physics.Linecast(transform.position, AppRoot.Instance.MainHero.position, layer))
                {
                    AppRoot.Instance.MainHero.Die();
                    // The killing blast pushes 15 times harder, so the default 10000 becomes
                    // 150000.
                    AppRoot.Instance.MainHero.rigidbody.AddExplosionForce(explosionPower * 15f, transform.position, destroyRadius);
                }
            }
        }
	}
	
	/// <summary>
	/// Destroys wall in area
	/// </summary>
	protected virtual void DestroyWalls()
	{
		// Walls are looked up by the "Wall" tag on every call and removed from SceneWalls before
		// they are broken apart.
		GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
		
		foreach(GameObject wallGo in walls)
		{
			
			if(Vector3.Distance(transform.position, wallGo.transform.position) < destroyRadius)
			{
				AppRoot.Instance.SceneWalls.Remove(wallGo);
				
				NavMeshObstacle navMeshObstacle = (NavMeshObstacle)wallGo.GetComponent(typeof(NavMeshObstacle));
				if(navMeshObstacle != null)
				{
                    navMeshObstacle.enabled = false;
				}
				
				List<Transform> pieces = new List<Transform>();
				
				// Only children with a rigidbody become pieces. Each is activated, has WallPiece
				// enabled, is made dynamic, is pushed and is renamed after its wall.
				foreach(Transform childWall in wallGo.transform)
				{
					if(childWall.rigidbody != null)
					{
						childWall.gameObject.SetActive(true);
						((WallPiece)childWall.GetComponent(typeof(WallPiece))).enabled = true;
						childWall.rigidbody.isKinematic = false;
						childWall.rigidbody.AddExplosionForce(explosionPower, transform.position, destroyRadius);
						childWall.name = wallGo.name + " peace";
						pieces.Add(childWall);
                    }
                }
                
                // Pieces are unparented in a second loop so the hierarchy is not changed
                // mid-enumeration, and so that destroying the wall leaves them behind.
                foreach (Transform piece in pieces)
                {
                	piece.parent = null;
                }
                
                Destroy(wallGo);
            }
        }
	}
	
	/// <summary>
	/// Make explosion graphical effect
	/// </summary>
	protected virtual void MakeExplosion()
	{
		// The integer upper bound is exclusive, so three prefabs give an index of 0, 1 or 2.
		int explosionIndex = Random.Range(0, explosions.Length);
		
		GameObject explosionGo  = Instantiate(explosions[explosionIndex], transform.position, Quaternion.identity) as GameObject;
		InteractionEffectExplosion explosionEffect = (InteractionEffectExplosion)explosionGo.GetComponent(typeof(InteractionEffectExplosion));
		
		if(explosionEffect != null)
		{
			// The chosen effect receives the same power when it has an InteractionEffectExplosion
			// component.
			explosionEffect.explosionPower = explosionPower;
		}
	}
	
	protected virtual void DestroyEnviorment()
	{
		MakeExplosion();
		DestroyWalls();
		DestroyHero();
		DestroyAllActors();
    }
}
