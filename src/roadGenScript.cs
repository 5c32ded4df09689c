/*
 * Builds a seeded road network on a grid of square chunks. Each chunk gets scattered dots, and the
 * dots are linked into roads inside the chunk and across its borders. Each road is traced into
 * bone points along a noisy, terrain-following path, and road objects are spawned or destroyed by
 * distance to mapSetting.genArounds. After one UpdChunksNeeded overload fills chunksNeeded and
 * chunksToRemove, Upd2 runs the stages in dependency order: UpdChunks (drop unneeded chunks,
 * create dots, link inside chunks), ConnectChunks, UpdGenRoad, then UpdPlaceRemove. All stages
 * share the chunks dictionary keyed by chunk position, and roads and inner cells refer to dots and
 * roads by list index. With _moreFrame, UpdChunks, UpdGenRoad and UpdPlaceRemove stop early so the
 * work spreads over calls; a rope list with a nearest-rope lookup and road proximity queries sit
 * beside this.
 */
using System.Collections.Generic;
using UnityEngine;

public class roadGenScript : MonoBehaviour
{
	/// <summary>
	/// Road categories. mainRoad links only arise when hasMainRoad is set and both chunks lie in
	/// the x=0 column. sideRoadEmpty replaces sideRoad when a per-pair seeded random value falls
	/// under emptySideRoadChance.
	/// </summary>
	public enum roadTypeEmu
	{
		mainRoad, sideRoad, sideRoadEmpty
	}

	/// <summary>
	/// Registered ropes for ClosestRope; entries that Unity has destroyed compare equal to null and
	/// are pruned during that lookup.
	/// </summary>
	public List<ropeScript> ropes=new List<ropeScript>();

	private float ropeDist;
	private float ropeDist2;
	private ropeScript ropeRope;

	public void AddRope(ropeScript _rope)
	{
		ropes.Add(_rope);
	}
	public void RemoveRope(ropeScript _rope)
	{
		ropes.Remove(_rope);
	}
	/// <summary>
	/// Linear scan for the rope whose transform is strictly nearer than _maxDist; returns null if
	/// there is none. For _maxDist 10 with ropes at distances 4 and 7 it returns the one at 4. Null
	/// entries are removed in place, and the index steps back so the element shifted into slot a is
	/// not skipped.
	/// </summary>
	public ropeScript ClosestRope(Vector3 _pos,float _maxDist)
	{
		ropeRope=null;
		ropeDist = _maxDist;
		for (int a = 0; a < ropes.Count; a++)
		{
			if (ropes[a] == null)
			{
				ropes.RemoveAt(a);
				a--;
				continue;
			}
			ropeDist2 = (_pos - ropes[a].transform.position).magnitude;
			if (ropeDist2 < ropeDist)
			{
				ropeDist = ropeDist2;
				ropeRope = ropes[a];
			}
		}
		return ropeRope;
	}

	/// <summary>
	/// Upd(bool) passes moreFrame &amp;&amp; its argument to Upd2, so spreading work over calls
	/// needs both this field and the caller to be true.
	/// </summary>
	public bool moreFrame = false;

	public mapSettingScript mapSetting;
	public terrainGenSettings terrainSettings;

	public Transform parent=null;

	/// <summary>
	/// Compared with NextDouble of a generator seeded per dot pair, so the same pair gets the same
	/// road type on every run with the same map seed.
	/// </summary>
	public float emptySideRoadChance=0.1f;
	public float terrainAlignMinDist = 30f;
	public float terrainAlignMaxDist = 60f;
	/// <summary>
	/// Height added above the terrain for dots and for traced road bones.
	/// </summary>
	public float offsetty=4.8f;
	/// <summary>
	/// Side length of the chunk grid. Chunk keys come from mainscript.GetChunkPos with this size,
	/// and dot offsets reach at most half of it each way.
	/// </summary>
	public float chunkSize = 5000;
	/// <summary>
	/// Used as roadPlaceDist instead of the lerped value when the distant-terrain setting is off.
	/// </summary>
	public float roadPlaceDistNoDistantTerrain = 1000f;
	/// <summary>
	/// One end of the draw-distance range; UpdChunksNeeded lerps between minDrawDist and
	/// maxDrawDist by the draw-distance setting.
	/// </summary>
	[System.Serializable]public struct drawDistSetting {public float chunkDist;public float roadPlaceDist;}
	public drawDistSetting minDrawDist;
	public drawDistSetting maxDrawDist;
	/// <summary>
	/// Bounds for System.Random.Next, whose upper bound is exclusive, so with these values a chunk
	/// gets 20 to 39 dots.
	/// </summary>
	public int minDotCount = 20;
	public int maxDotCount = 40;
	/// <summary>
	/// Dot offsets are scaled by 1-marginPercent; with chunkSize 5000 and 0.2 they stay within 2000
	/// of the chunk position on x and z.
	/// </summary>
	public float marginPercent = 0.2f;
	/// <summary>
	/// Wanted spacing between dots as a share of chunkSize, 750 for 5000. maxTries caps the
	/// resampling, after which the last sample is kept even if it is too close.
	/// </summary>
	public float minDistPercent = 0.15f;
	public int maxTries = 10;
	/// <summary>
	/// Cell size of the finer grid that indexes road elements per chunk, used for placing objects
	/// and by RoadsNear.
	/// </summary>
	public float innerChunkSize=1000f;
	/// <summary>
	/// With hasMainRoad set and hasSideRoad clear, chunks off the x=0 column are neither listed as
	/// needed nor created.
	/// </summary>
	public bool hasMainRoad=true;
	public bool hasSideRoad=true;

	/// <summary>
	/// Turns on the height flattening at the end of UpdDotChunk and roadClass.Generate.
	/// </summary>
	public bool temporaryHeightSmoothing=false;
	public float temporaryMaxHeightDifference=20;

	public Vector3d cpos = Vector3d.zero;
	public Vector3d cpos2 = Vector3d.zero;
	public Vector3d cpos3 = Vector3d.zero;

	/// <summary>
	/// Set by the parameterless UpdChunksNeeded. chunkDist is a radius in chunks, and roadPlaceDist
	/// is the horizontal distance within which inner cells get road objects.
	/// </summary>
	public int chunkDist;
	public float roadPlaceDist;
	private float drawLerp;

	/// <summary>
	/// Scratch targets for TryGetValue and similar lookups, shared by many methods. Nested calls
	/// overwrite them (Generate calls UpdInnerChunk, which writes icc0), so no value may be relied
	/// on after such a call.
	/// </summary>
	private dotChunkClass dcc0;
	private dotChunkClass dcc1;
	private dotChunkClass dcc2;
	private dotChunkClass dcc3;
	private innerChunkClass icc0;
	private int connectIndex;
	private dotChunkClass dccc;
	private dotChunkClass Ndcc;

	/// <summary>
	/// chunksToRemove holds every loaded chunk key not in chunksNeeded, and UpdChunks drains it
	/// from the front.
	/// </summary>
	public List<Vector3d> chunksNeeded = new List<Vector3d>();
	public List<Vector3d> chunksToRemove = new List<Vector3d>();

	/// <summary>
	/// Per-chunk state; its dots and roads are addressed by index. outsideUConnected marks that the
	/// border to the neighbour at GetChunkPos offset (0,1) is linked, and outsideRConnected the one
	/// at (1,0). The flag sits on the chunk at the lower offset, which also owns those border
	/// roads.
	/// </summary>
	[System.Serializable] public class dotChunkClass
	{
		public int seed;
		public System.Random rnd;
		public int dotCount;
		public List<dotClass> dots = new List<dotClass>();
		public List<roadClass> roads = new List<roadClass>();
		public Dictionary<Vector3d,innerChunkClass> innerChunks = new Dictionary<Vector3d, innerChunkClass>();
		public bool insideConnected = false;
		public bool outsideUConnected = false;
		public bool outsideRConnected = false;
		public List<int> mainRoad = new List<int>();
		public bool innerChunkGenerated=false;
		/// <summary>
		/// True when every road has been traced, including when there are no roads.
		/// </summary>
		public bool Done()
		{
			for(int d=0;d<roads.Count;d++)if (!roads[d].generated) return false;
			return true;
		}
	}
	/// <summary>
	/// A dot in world coordinates. connectedDotIDsInSameChunk lists the indices of dots joined to
	/// it by roads lying wholly inside its chunk; the main road path search reads it.
	/// </summary>
	[System.Serializable] public class dotClass
	{
		public Vector3d pos;
		public List<int> connectedDotIDsInSameChunk = new List<int>();
		public dotClass(Vector3d _pos)
		{
			pos = _pos;
		}
	}

	/// <summary>
	/// Loaded chunks keyed by chunk position; UpdDotChunk creates them and UpdChunks removes them.
	/// </summary>
	public Dictionary<Vector3d,dotChunkClass> chunks = new Dictionary<Vector3d, dotChunkClass>();

	/// <summary>
	/// A road between dot id1 of chunk1 and dot id2 of chunk2, stored in chunk selfChunk at index
	/// selfID. start and end hold the dot positions at creation, and Generate fills roadElements
	/// with runs of bone points.
	/// </summary>
	[System.Serializable] public class roadClass
	{
		public Vector3d selfChunk;
		public int selfID;
		public Vector3d chunk1;
		public int id1;
		public Vector3d chunk2;
		public int id2;
		public bool generated;
		public roadTypeEmu roadType;
		public float terrainAlignMinDist;
		public float terrainAlignMaxDist;

		public Vector3d start;
		public Vector3d end;
		public List<roadElementClass> roadElements = new List<roadElementClass>();

		public roadClass(Vector3d _chunk1, int _id1, Vector3d _chunk2, int _id2,Vector3d _gstart,Vector3d _gend,float _terrainAlignMinDist,float _terrainAlignMaxDist,Vector3d _selfChunk,int _selfID,roadTypeEmu _roadType)
		{
			chunk1 = _chunk1;
			id1 = _id1;
			chunk2 = _chunk2;
			id2 = _id2;
			start = _gstart;
			end = _gend;
			terrainAlignMinDist = _terrainAlignMinDist;
			terrainAlignMaxDist = _terrainAlignMaxDist;
			selfChunk = _selfChunk;
			selfID = _selfID;
			roadType = _roadType;
		}

		/// <summary>
		/// Reverses the direction Generate traces, since tracing starts at chunk1/id1; start and
		/// end stay as they were.
		/// </summary>
		public void Swap()
		{
			Vector3d chunkSwap = chunk1;
			chunk1 = chunk2;
			chunk2 = chunkSwap;

			int idSwap = id1;
			id1 = id2;
			id2 = idSwap;
		}
		/// <summary>
		/// Walks from the chunk1 dot toward the chunk2 dot in 10-unit steps. Each step is aimed
		/// straight ahead, bent by PointOnRoad onto the noisy terrain path, then rescaled to 10
		/// units from the last point. Bones are grouped into elements, and each element is
		/// registered through UpdInnerChunk in the owner chunk and given a biome and a road prefab
		/// id. Both endpoint chunks must be loaded. Callers check generated first, because a second
		/// call appends another set of elements.
		/// </summary>
		public void Generate(roadGenScript _roadgen)
		{
			Vector3d posFrom = _roadgen.chunks[chunk1].dots[id1].pos;
			Vector3d posTo = _roadgen.chunks[chunk2].dots[id2].pos;

			Vector3d directionTo = posTo - posFrom;
			directionTo.y = 0;
			Vector3d direction = directionTo.normalized;

			double distanceTo = directionTo.magnitude;

			Vector3d diffNew;
			double distNew;
			
			// Step length in world units between bones.
			double boneFreq = 10;

			Vector3d currentPos= posFrom;
			Vector3d moveDirectionDefault = direction*boneFreq;

			int counter = 0;

			roadElements.Add(new roadElementClass());

			// UpdInnerChunk takes the element index from roadElements.Count-1, so it must come
			// right after the Add.
			_roadgen.UpdInnerChunk(currentPos,_roadgen.chunks[selfChunk],this,selfID);

			roadElements[roadElements.Count-1].bonePos.Add(currentPos);
			if (_roadgen.terrainSettings != null)
			{
				int biome = _roadgen.terrainSettings.GetBiomeInt(currentPos);
				roadElements[roadElements.Count-1].biome=biome;
				roadElements[roadElements.Count-1].roadID = itemdatabase.s.RoadID(_roadgen.terrainSettings.GetBiomeIntNoSnow(currentPos),biome==1,roadType);
			}
			// The counter only bounds the loop; the normal exits are the distance checks.
			while (counter<1000000)
			{
				Vector3d lpos;
				bool newStep = false;

				lpos = currentPos;

				//takes a step along the alignment to the terrain
				currentPos = lpos + moveDirectionDefault;
				// PointOnRoad projects onto the straight line and adds a sideways noise offset and
				// terrain height. The next line keeps only the direction from lpos, so bones stay
				// 10 units apart.
				currentPos = _roadgen.PointOnRoad(this, currentPos, true);
				currentPos = lpos + ((currentPos-lpos).normalized*boneFreq);

				//calculates difference and magnitude of this difference between later defined currentPos and posFrom
				diffNew = currentPos - posFrom;
				// Progress is measured horizontally from the start, so hills do not shorten the
				// trace.
				diffNew.y = 0;
				distNew = diffNew.magnitude;

				// Stops within two steps of the end and snaps the last bone to the end dot; on a
				// road 1000 units long this happens once progress reaches 980.
				if (distNew >= distanceTo-boneFreq*2)
				{
					currentPos = posTo;
					roadElements[roadElements.Count-1].bonePos.Add(currentPos);
					break;
				}

				else
				{
					// An element is closed after ten bones: its last bone is added, and the same
					// position becomes the first bone of the new element. Adjacent elements
					// therefore share one bone, which NearestPointOnRoadBone relies on.
					if (roadElements[roadElements.Count-1].bonePos.Count >= 10)
					{
						newStep = true;
						roadElements[roadElements.Count-1].bonePos.Add(currentPos);
						roadElements.Add(new roadElementClass());
						
						_roadgen.UpdInnerChunk(currentPos,_roadgen.chunks[selfChunk],this,selfID);

						if (_roadgen.terrainSettings != null)
						{
							int biome = _roadgen.terrainSettings.GetBiomeInt(currentPos);
							roadElements[roadElements.Count-1].biome=biome;
							roadElements[roadElements.Count-1].roadID = itemdatabase.s.RoadID(_roadgen.terrainSettings.GetBiomeIntNoSnow(currentPos),biome==1,roadType);
						}
					}
					roadElements[roadElements.Count-1].bonePos.Add(currentPos);


					// A new element gets a second bone one more step along the same direction, and
					// the walk continues from there.
					if (newStep)
					{
						currentPos = currentPos + (currentPos-lpos);
						roadElements[roadElements.Count-1].bonePos.Add(currentPos);
					}
				}

				if (distNew >= distanceTo) break;
				counter++;
			}

			// center plus and minus half of renewedDiff is exactly fromy and toy, so each bone
			// height goes through InverseLerp and Lerp over the same range. Heights already within
			// the endpoints' range keep their value, and only heights outside it can change.
			// Nothing is done when both ends are at the same height.
			if(_roadgen.temporaryHeightSmoothing)
			{
				double fromy = posFrom.y;
				double toy = posTo.y;

				if (toy < fromy)
				{
					double swap = fromy;
					fromy = toy;
					toy = swap;
				}

				if (fromy!=toy)
				{
					double center = (posFrom.y+posTo.y)*0.5;
					double renewedDiff = toy-fromy;

					for (int r=0;r<roadElements.Count;r++) for (int b=0;b<roadElements[r].bonePos.Count;b++)
					{
						Vector3d posOfBone = roadElements[r].bonePos[b];
						posOfBone.y = Mathd.Lerp(center-renewedDiff*0.5,center+renewedDiff*0.5,Mathd.InverseLerp(fromy,toy,posOfBone.y));
						roadElements[r].bonePos[b] = posOfBone;
					}

				}

			}

			generated= true;
		}
	}

	/// <summary>
	/// One run of bones placed as one road object; obj is null while not placed.
	/// </summary>
	[System.Serializable] public class roadElementClass
	{
        public int biome;
        public int roadID;
        public GameObject obj;
        public List<Vector3d> bonePos = new List<Vector3d>();
    }

    /// <summary>
    /// Index for one inner-grid cell of a chunk: which of the chunk's roads have elements starting
    /// in the cell, and which element indices.
    /// </summary>
    [System.Serializable] public class innerChunkClass
    {
        public List<roadChunk> roads=new List<roadChunk>();
        public bool ContainsID(int _id)
        {
            for (int a = 0; a < roads.Count; a++) if (roads[a].roadId == _id) return true;
            return false;
        }
    }
    /// <summary>
    /// The elements of one road, by index into its roadElements, that start in the cell.
    /// </summary>
    [System.Serializable] public class roadChunk
    {
        public int roadId;
        public List<int> roadElements=new List<int>();
    }

	/// <summary>
	/// Must run before the update methods, which read mapSetting for the seed, the needed chunks
	/// and the generation points.
	/// </summary>
	public void FStart(mapSettingScript _settings)
	{
		mapSetting = _settings;
		Restart();
	}
	/// <summary>
	/// A parent with no children is kept and reused.
	/// </summary>
	public void Restart()
	{
		// Destroy takes effect at the end of the frame, so the parent is let go now and a new one made.
		if (parent != null && parent.childCount != 0) { Destroy(parent.gameObject); parent = null; }
		if (parent == null)
		{
			parent = new GameObject().transform;
			parent.gameObject.name = "RoadParent";
		}
	}

    /// <summary>
    /// Loads only the chunk under _pos and queues every other chunk for removal. With main roads
    /// only, a chunk outside the x=0 column is not loaded.
    /// </summary>
    public void UpdChunksNeeded (Vector3d _pos)
	{
		chunksNeeded.Clear();
		chunksNeeded.Add(mainscript.GetChunkPos(_pos,chunkSize));
		if (!hasSideRoad && hasMainRoad && chunksNeeded[0].x != 0) chunksNeeded.Clear();
		UpdChunksToRemove();
	}
	/// <summary>
	/// Computes the loaded area from the draw-distance setting. With drawLerp 0.5 and chunkDist
	/// bounds of 1 and 3, chunkDist is 2, and a square of 2*2+1 = 5 chunks per side is requested.
	/// When only the main road is on, entries off the x=0 column are removed in place, with the
	/// index stepping back after each removal.
	/// </summary>
	public void UpdChunksNeeded ()
	{
		drawLerp = settingsscript.s.S.GetDrawDistanceLerp();

		chunkDist = Mathf.RoundToInt(Mathf.Lerp(minDrawDist.chunkDist,maxDrawDist.chunkDist,drawLerp));
		if (settingsscript.s.S.GetDistantTerrain()) roadPlaceDist = Mathf.RoundToInt(Mathf.Lerp(minDrawDist.roadPlaceDist,maxDrawDist.roadPlaceDist,drawLerp));
		else roadPlaceDist = roadPlaceDistNoDistantTerrain;

		chunksNeeded = mapSetting.GetChunksNeeded(chunkSize,chunkDist*2+1);
		if (!hasSideRoad && hasMainRoad) for (int a=0;a<chunksNeeded.Count;a++) if (chunksNeeded[a].x!= 0)
		{
			chunksNeeded.RemoveAt(a);
			a--;
		}
		UpdChunksToRemove();
	}
	/// <summary>
	/// List.Contains makes this linear in the length of chunksNeeded for each loaded chunk.
	/// </summary>
	public void UpdChunksToRemove()
	{
		chunksToRemove.Clear();
		foreach (KeyValuePair<Vector3d,dotChunkClass> a in chunks) if (!chunksNeeded.Contains(a.Key)) chunksToRemove.Add(a.Key);
	}
	/// <summary>
	/// First drains chunksToRemove by destroying the front chunk's road objects and dropping the
	/// chunk. With _moreFrame the loop stops after one Destroy and leaves the chunk queued for the
	/// next call, where objects Unity has since destroyed compare equal to null and are skipped.
	/// Then each needed chunk and its eight neighbours get dots, and needed chunks not yet linked
	/// inside are linked, one per call with _moreFrame.
	/// </summary>
	public void UpdChunks(bool _moreFrame)
	{
		bool stop = false;

		while (chunksToRemove.Count>0)
		{
			foreach (roadClass element1 in chunks[chunksToRemove[0]].roads)
			{
				foreach (roadElementClass element2 in element1.roadElements)
				{
					if (element2.obj != null)
					{
						Destroy(element2.obj);
						if (_moreFrame)
						{
							stop=true;
							break;
						}
					}
				}
				if (stop) break;
			}
			if (stop) break;
			chunks.Remove(chunksToRemove[0]);
			chunksToRemove.RemoveAt(0);
		}

		// Removal runs even while disabled, but nothing is created.
		if (!isActiveAndEnabled) return;
		
		for (int c = 0; c< chunksNeeded.Count; c++)
		{
			cpos = chunksNeeded[c];

			// Creating the 3x3 block first means the neighbours ConnectChunks looks for already
			// exist; UpdDotChunk returns at once for chunks already present.
			for (int y=-1;y<=1;y++)for (int x=-1;x<=1;x++) UpdDotChunk(mainscript.GetChunkPos(cpos,x,y,chunkSize));

			if (!chunks[cpos].insideConnected)
			{
				// Passing the same chunk twice selects the inside-linking branch of ConnectDots,
				// and that chunk owns the resulting roads.
				ConnectDots(cpos,cpos,chunks[cpos].dots,chunks[cpos].dots,null,cpos);
				chunks[cpos].insideConnected = true;
				if (_moreFrame)
				{
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// For each needed chunk already linked inside, tries to link its four borders. The chunk at
	/// the higher offset is passed first, and the lower one owns the roads and carries the flag, so
	/// a border reached from either side is linked once. A third chunk, cpos3, must also be loaded;
	/// its dots go in as plussz and can block a link whose midpoint they are nearer to.
	/// </summary>
	public void ConnectChunks()
	{
		if (!isActiveAndEnabled) return;

		for (int c = 0; c< chunksNeeded.Count; c++)
		{
			cpos = chunksNeeded[c];
			if(chunks.TryGetValue(cpos,out dcc1))if(dcc1.insideConnected)
			{
				if(hasSideRoad || hasMainRoad)
				{
					cpos2 = mainscript.GetChunkPos(cpos,0,-1,chunkSize);
					cpos3 = mainscript.GetChunkPos(cpos,-1,0,chunkSize);
					if (chunks.TryGetValue(cpos2,out dcc2)&&chunks.TryGetValue(cpos3,out dcc3)&&!dcc2.outsideUConnected)
					{
						ConnectDots(cpos,cpos2,dcc1.dots,dcc2.dots,dcc3.dots,cpos2);
						chunks[cpos2].outsideUConnected = true;
					}
					cpos2 = mainscript.GetChunkPos(cpos,0,1,chunkSize);
					cpos3 = mainscript.GetChunkPos(cpos,1,0,chunkSize);
					if (chunks.TryGetValue(cpos2,out dcc2)&&chunks.TryGetValue(cpos3,out dcc3)&&!dcc1.outsideUConnected)
					{
						ConnectDots(cpos2,cpos,dcc2.dots,dcc1.dots,dcc3.dots,cpos);
						dcc1.outsideUConnected = true;
					}
					cpos2 = mainscript.GetChunkPos(cpos,-1,0,chunkSize);
					cpos3 = mainscript.GetChunkPos(cpos,0,-1,chunkSize);
					if (chunks.TryGetValue(cpos2,out dcc2)&&chunks.TryGetValue(cpos3,out dcc3)&&!dcc2.outsideRConnected)
					{
						ConnectDots(cpos,cpos2,dcc1.dots,dcc2.dots,dcc3.dots,cpos2);
						chunks[cpos2].outsideRConnected = true;
					}
					cpos2 = mainscript.GetChunkPos(cpos,1,0,chunkSize);
					cpos3 = mainscript.GetChunkPos(cpos,0,1,chunkSize);
					if (chunks.TryGetValue(cpos2,out dcc2)&&chunks.TryGetValue(cpos3,out dcc3)&&!dcc1.outsideRConnected)
					{
						ConnectDots(cpos2,cpos,dcc2.dots,dcc1.dots,dcc3.dots,cpos);
						dcc1.outsideRConnected = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Traces the roads of needed chunks that are linked inside and not yet flagged.
	/// innerChunkGenerated is set only after a pass through all of a chunk's roads finishes without
	/// stopping. With _moreFrame the method returns after tracing one road.
	/// </summary>
	public void UpdGenRoad(bool _moreFrame)
	{
		if (!isActiveAndEnabled) return;

		bool stop = false;
		foreach(Vector3d cpos in chunksNeeded) if(chunks.TryGetValue(cpos,out dcc0))if (!dcc0.innerChunkGenerated&&dcc0.insideConnected)
		{
            for(int a=0;a<dcc0.roads.Count;a++)
            {
                if (!dcc0.roads[a].generated)
                {
					dcc0.roads[a].Generate(this);
					if (_moreFrame)
					{
						stop = true;
						break;
					}
                }
            }
			if (stop) return;
            dcc0.innerChunkGenerated=true;
        }
    }

	/// <summary>
	/// While enabled, checks each inner cell of each needed chunk against roadPlaceDist to every
	/// generation point, then instantiates the missing element objects in near cells and destroys
	/// them in far ones. While disabled, it removes the road objects of every loaded chunk. With
	/// _moreFrame each call stops after one instantiation or destruction.
	/// </summary>
	public void UpdPlaceRemove(bool _moreFrame)
	{
		if (isActiveAndEnabled)
		{
			bool needed;
			bool stop = false;

			foreach(Vector3d cpos in chunksNeeded)if(chunks.TryGetValue(cpos,out dcc0))
			{
				foreach(KeyValuePair<Vector3d,innerChunkClass> ic in dcc0.innerChunks)
				{
					needed = false;
					foreach(mapSettingScript.genAround around in mapSetting.genArounds)
					{
						// Distance is taken from the cell key, the position GetChunkPos gave for
						// the cell, with height ignored.
						Vector3d lpos = (ic.Key-mainscript.GlobalFromUnityPos(around.upos));
						lpos.y=0;
						if (lpos.magnitude<roadPlaceDist)
						{
							needed = true;
							break;
						}
					}

					if (needed)
					{
						foreach(roadChunk rc in ic.Value.roads)
						{
							foreach(int ice in rc.roadElements)
							{
								roadElementClass re = dcc0.roads[rc.roadId].roadElements[ice];
								if (re.obj==null)
								{
									// The prefab comes from the element's roadID. The roadscript
									// then gets the chunk, road index and element index and lays
									// itself along the element's bones.
									re.obj=Instantiate(itemdatabase.s.Road(re.roadID),parent);
									
									roadscript rs = re.obj.GetComponent<roadscript>();
									rs.Init(this,cpos,rc.roadId,ice,mapSetting.seed);
									rs.Place(re.bonePos);

									// Power poles go on every element of a main road except the
									// first.
									if(dcc0.roads[rc.roadId].roadType==roadTypeEmu.mainRoad)if(ice!=0)rs.PowerPole(itemdatabase.s.rPowerPole);

									if (_moreFrame)
									{
										stop=true;
										break;
									}
								}
							}
							if (stop) break;
						}
						if (stop) break;
					}
					else
					{
						foreach(roadChunk rc in ic.Value.roads)
						{
							foreach(int ice in rc.roadElements)
							{
								roadElementClass re = dcc0.roads[rc.roadId].roadElements[ice];
								if (re.obj!=null)
								{
									Destroy(re.obj);
									if (_moreFrame)
									{
										stop=true;
										break;
									}
								}
							}
							if (stop) break;
						}
						if (stop) break;
					}
				}
				if (stop) return;
			}
		}
		else
		{
			bool stop = false;

			foreach(KeyValuePair<Vector3d,dotChunkClass> cpos in chunks)
			{
				foreach(KeyValuePair<Vector3d,innerChunkClass> ic in cpos.Value.innerChunks)
				{
					foreach(roadChunk rc in ic.Value.roads)
					{
						foreach(int ice in rc.roadElements)
						{
							roadElementClass re = cpos.Value.roads[rc.roadId].roadElements[ice];
							if (re.obj!=null)
							{
								Destroy(re.obj);
								if (_moreFrame)
								{
									stop=true;
									break;
								}
							}
						}
						if (stop)break;
					}
					if (stop)break;
				}
				if (stop)return;
			}
		}
	}

	/// <summary>
	/// Builds only the chunk under _pos and runs all stages to completion in this call.
	/// </summary>
	public void Upd(Vector3d _pos)
	{
		UpdChunksNeeded(_pos);
		Upd2(false);
	}
	/// <summary>
	/// Chunks and their inside links must exist before ConnectChunks, and roads must be linked
	/// before UpdGenRoad traces them. UpdPlaceRemove reads the elements that tracing produced.
	/// </summary>
	public void Upd2(bool _moreFrame)
	{
		UpdChunks(_moreFrame);
		ConnectChunks();
		UpdGenRoad(_moreFrame);
		UpdPlaceRemove(_moreFrame);
	}
	/// <summary>
	/// Work is spread over calls only when both moreFrame and _moreFrame are true. When
	/// kaposztaleves.s.settings.bacon is set, it also draws a line between each road's two dots 50
	/// units above the terrain: yellow and 16 wide for main roads, white and 12 for side roads,
	/// grey and 10 for empty ones. Chunk edges are drawn in red.
	/// </summary>
	public void Upd (bool _moreFrame)
	{
		UpdChunksNeeded();
		Upd2(this.moreFrame&&_moreFrame);

		if (kaposztaleves.s.settings.bacon)
		{
			foreach (KeyValuePair<Vector3d,dotChunkClass> a in chunks)
			{
				for (int b=0;b<a.Value.roads.Count;b++)
				{
					
					// A road's endpoint chunk may already be unloaded, so only roads with both
					// chunks present are drawn.
					if (chunks.TryGetValue(a.Value.roads[b].chunk1,out dcc1)&&chunks.TryGetValue(a.Value.roads[b].chunk2,out dcc2))
					{
						Vector3d dccDotsPos1 = dcc1.dots[a.Value.roads[b].id1].pos;
						Vector3d dccDotsPos2 = dcc2.dots[a.Value.roads[b].id2].pos;

						dccDotsPos1.y = terrainSettings.Height(dccDotsPos1)+50;
						dccDotsPos2.y = terrainSettings.Height(dccDotsPos2)+50;

						deguScript.Line(dccDotsPos1,dccDotsPos2,
							(a.Value.roads[b].roadType==roadTypeEmu.mainRoad)?new Color(1,1,0):(a.Value.roads[b].roadType==roadTypeEmu.sideRoad)?new Color(1,1,1):new Color(0.8f,0.8f,0.8f),
							(a.Value.roads[b].roadType==roadTypeEmu.mainRoad)? 16 :(a.Value.roads[b].roadType==roadTypeEmu.sideRoad)?12f:10);
					}
				}
			}

			foreach (KeyValuePair<Vector3d,dotChunkClass> a in chunks)
			{
				// Corner at half a chunk below the key on x and z. The two lines from it mark two
				// edges of each chunk, and the label floats 1000 above their average corner
				// height.
				Vector3d tbr = a.Key + new Vector3d(-chunkSize,0,-chunkSize)*0.5f;
				Vector3d tbr1=tbr;
				Vector3d tbr2 = tbr + Vector3.right * chunkSize;
				Vector3d tbr3 = tbr;
				Vector3d tbr4 = tbr + Vector3.forward * chunkSize;

				tbr1.y = terrainSettings.Height(tbr1)+100;
				tbr2.y = terrainSettings.Height(tbr2)+100;
				tbr3.y = terrainSettings.Height(tbr3)+100;
				tbr4.y = terrainSettings.Height(tbr4)+100;

				deguScript.Line(tbr1,tbr2,new Color(1,0,0),20);
				deguScript.Line(tbr3,tbr4,new Color(1,0,0),20);

				deguScript.Text(a.Key+Vector3d.up*(1000+(tbr1.y+tbr2.y+tbr3.y+tbr4.y)*0.25f),a.Key.x+","+a.Key.z,Color.red,1000);
			}
		}
	}

	/// <summary>
	/// Records that the road's newest element, index roadElements.Count-1, starts in the inner cell
	/// containing _currentPos. The record goes into _chunk even when the point lies in a
	/// neighbouring chunk. A road the cell does not list yet gets a new entry. Otherwise the index
	/// goes to the cell's last entry, which is this road's own while one road's elements are added
	/// in a single run, as Generate does.
	/// </summary>
	public void UpdInnerChunk(Vector3d _currentPos, dotChunkClass _chunk, roadClass _road,int _roadID)
	{
		Vector3d innerChunkPos = mainscript.GetChunkPos(_currentPos,innerChunkSize);
		if (_chunk.innerChunks.TryGetValue(innerChunkPos,out icc0))
        {
            if (!icc0.ContainsID(_roadID))
            {
                icc0.roads.Add(new roadChunk());
                icc0.roads[icc0.roads.Count-1].roadId = _roadID;
            }
        }
		else
        {
            _chunk.innerChunks.Add(innerChunkPos,new innerChunkClass());
            icc0 = _chunk.innerChunks[innerChunkPos];
            icc0.roads.Add(new roadChunk());
            icc0.roads[icc0.roads.Count-1].roadId = _roadID;
        }
        icc0.roads[icc0.roads.Count-1].roadElements.Add(_road.roadElements.Count-1);
	}

	/// <summary>
	/// Creates a chunk's dots once and deterministically: the generator is seeded with the chunk
	/// key's hash plus the map seed, so a rebuilt chunk gets the same dots. Returns early for
	/// existing chunks and, with only the main road on, for chunks off x=0.
	/// </summary>
	public void UpdDotChunk(Vector3d _cPos)
	{
		if (chunks.ContainsKey(_cPos)) return;
		if (!hasSideRoad && hasMainRoad && _cPos.x != 0) return;
		chunks.Add(_cPos,new dotChunkClass());

		dcc0 = chunks[_cPos];

		dcc0.dots.Clear();

		dcc0.seed = _cPos.GetHashCode() + mapSetting.seed;
		dcc0.rnd = new System.Random(dcc0.seed);

		dcc0.dotCount = dcc0.rnd.Next(minDotCount,maxDotCount);
		// The main-road-only column keeps fewer dots: 30 drawn becomes RoundToInt(sqrt 30) = 5.
		if (!hasSideRoad && hasMainRoad && _cPos.x == 0) dcc0.dotCount = Mathf.RoundToInt(Mathf.Sqrt(dcc0.dotCount));

		for (int a=0;a<dcc0.dotCount;a++)
		{
			Vector3d lpos;
			int counter = 0;
			do
			{
				// Next(0,100000)/100000 gives a fraction in [0, 1) on each axis. Resampling
				// continues while an existing dot is within the minimum spacing, at most maxTries
				// times.
				lpos = new Vector3d(	Mathd.Lerp(-chunkSize*0.5f,chunkSize*0.5f,dcc0.rnd.Next(0,100000)/100000f)*(1-marginPercent),
									0,
									Mathd.Lerp(-chunkSize*0.5f,chunkSize*0.5f,dcc0.rnd.Next(0,100000)/100000f)*(1-marginPercent));
				
				counter ++;
			} while (HasDotInRange(dcc0.dots,_cPos+lpos,chunkSize*minDistPercent)&&counter<maxTries);

			// Without terrainSettings dots stay at height 0.
			if (terrainSettings!=null)lpos.y = terrainSettings.Height(_cPos+lpos)+offsetty;

			dcc0.dots.Add(new dotClass(_cPos+lpos));
		}

		// In the x=0 column, the lowest-z dot is moved onto x=0 and to index 0, and the highest-z
		// dot onto x=0 and to the last index. Cross-border links between index 0 and the last
		// index become main road, and the path search in ConnectDots walks from the first to the
		// last.
		if (hasMainRoad)
		if (_cPos.x == 0)
		{
			double minpos = double.MaxValue;
			double lpos;

			int mini=-1;
			int maxi=-1;

			for (int a=0;a<dcc0.dots.Count;a++)
			{
				lpos = dcc0.dots[a].pos.z;
				if ( lpos < minpos)
				{
					minpos = lpos;
					mini = a;
				}
			}

			if (mini != -1)
			{
				dcc0.dots[mini].pos.x = 0;
				if (terrainSettings!=null)dcc0.dots[mini].pos.y = terrainSettings.Height(dcc0.dots[mini].pos)+offsetty;
				dotClass refsw=dcc0.dots[mini];
				dcc0.dots.RemoveAt(mini);
				dcc0.dots.Insert(0,refsw);
			}

			double maxpos = double.MinValue;

			for (int a=0;a<dcc0.dots.Count;a++)
			{
				lpos = dcc0.dots[a].pos.z;
				if ( lpos > maxpos)
				{
					maxpos = lpos;
					maxi = a;
				}
			}

			if (maxi != -1)
			{
				dcc0.dots[maxi].pos.x = 0;
				if (terrainSettings!=null)dcc0.dots[maxi].pos.y = terrainSettings.Height(dcc0.dots[maxi].pos)+offsetty;
				dotClass refsw=dcc0.dots[maxi];
				dcc0.dots.RemoveAt(maxi);
				dcc0.dots.Add(refsw);
			}
		}

		// Squeezes the chunk's dot heights around their mean into a span of at most
		// temporaryMaxHeightDifference. For example, heights from 0 to 100 with mean 30 and a
		// limit of 20 map to 20 to 40.
		if (temporaryHeightSmoothing)
		{
			double mintmp = double.MaxValue;
			double maxtmp = double.MinValue;
			double center = 0;

			foreach(dotClass tmp in dcc0.dots)
			{
				center+=tmp.pos.y;
				if (tmp.pos.y<mintmp) mintmp = tmp.pos.y;
				if (tmp.pos.y>maxtmp) maxtmp = tmp.pos.y;
			}

			if (mintmp!=maxtmp)
			{
				if (dcc0.dots.Count!=0) center/=dcc0.dots.Count;

				double diff = Mathd.Min(temporaryMaxHeightDifference,maxtmp-mintmp);

				foreach(dotClass tmp in dcc0.dots)
				{
					tmp.pos.y=Mathd.Lerp(center-diff*0.5f, center+diff*0.5f, Mathd.InverseLerp(mintmp,maxtmp,tmp.pos.y));
				}
			}
		}
	}
	public bool HasDotInRange(List<dotClass> _dots,Vector3d _point,float _range)
	{
		for(int a=0;a<_dots.Count;a++)if ( (_dots[a].pos-_point).magnitude<_range)return true;
		return false;
	}
	/// <summary>
	/// Appends the road to _roadSelfChunk, so its selfID is its index there. A main road between
	/// chunks of different z is turned so chunk1 has the lower z. Roads wholly inside the owner
	/// chunk also record both dots as adjacent for the path search.
	/// </summary>
	public void ConnectWithRoad(Vector3d _c1, int _i1,Vector3d _c2, int _i2,Vector3d _roadSelfChunk,roadTypeEmu _roadType)
	{
		dccc = chunks[_roadSelfChunk];
		connectIndex = dccc.roads.Count;
		dccc.roads.Add(new roadClass(_c1,_i1,_c2,_i2,chunks[_c1].dots[_i1].pos,chunks[_c2].dots[_i2].pos,	terrainAlignMinDist,terrainAlignMaxDist, _roadSelfChunk, connectIndex, _roadType));
		if (_roadType==roadTypeEmu.mainRoad && _c1.z > _c2.z) dccc.roads[dccc.roads.Count-1].Swap();
		if (_c1.Equals(_c2) && _c1.Equals(_roadSelfChunk)){chunks[_c1].dots[_i1].connectedDotIDsInSameChunk.Add(_i2);chunks[_c2].dots[_i2].connectedDotIDsInSameChunk.Add(_i1);}
	}
	/// <summary>
	/// Links dots by a Gabriel-graph test: a pair is joined only if no other dot lies strictly
	/// inside the sphere that has the pair as diameter, and not if the two already share a
	/// neighbour. Equal chunks link dots within one chunk, each pair once because b starts at a+1.
	/// Different chunks test every pair across them, with the dots of both chunks and of plussz as
	/// blockers. The road type comes from index rules for the main road and a value seeded from the
	/// map seed and the hash codes of both dots' pos.noy.
	/// </summary>
	public void ConnectDots(Vector3d _c1,Vector3d _c2, List<dotClass> _d1, List<dotClass> _d2,List<dotClass> plussz,Vector3d _roadSelfChunk)
	{
		if (_c1.Equals(_c2))
		{
			Vector3d posMid;
			double dist;
			bool add;
			roadTypeEmu rt;
			for (int a = 0;a<_d1.Count;a++)
			{
				for (int b=a+1;b<_d2.Count;b++)
				{
					add = true;
					// Dots at (0,0,0) and (100,0,0) give midpoint (50,0,0) and radius 50; a third
					// dot at (50,0,30) lies within 50 of it and blocks the link.
					posMid = (_d1[a].pos+_d2[b].pos)*0.5f;
					dist = (_d1[a].pos-posMid).magnitude;
					for (int c=0;c<_d1.Count;c++)
					{
						if (c!=b && c!=a) if ((_d1[c].pos-posMid).magnitude < dist)
						{
							add = false;
							break;
						}
					}
					if (add && HasCommonNeighbor(_c1,_c2,a,b)) add = false;
					if (add)
					{
						if (hasMainRoad && _c1.x==0 && _c2.x==0)
						{
							// Only across chunks does the link from one chunk's first dot, its
							// southernmost, to the other's last dot, its northernmost, continue the
							// main road over the border; inside a chunk the path search below types it.
							if (!_c1.Equals(_c2) && ((a==0 && b==_d2.Count-1) || (a==_d1.Count-1 && b==0)))
							{
								rt = roadTypeEmu.mainRoad;
							}
							else if (new System.Random(mapSetting.seed+_d1[a].pos.noy.GetHashCode()+_d2[b].pos.noy.GetHashCode()).NextDouble() < emptySideRoadChance)
							{
								rt = roadTypeEmu.sideRoadEmpty;
							}
							else
							{
								rt = roadTypeEmu.sideRoad;
							}
						}
						else
						{
							if (new System.Random(mapSetting.seed+_d1[a].pos.noy.GetHashCode()+_d2[b].pos.noy.GetHashCode()).NextDouble() < emptySideRoadChance)
							{
								rt = roadTypeEmu.sideRoadEmpty;
							}
							else
							{
								rt = roadTypeEmu.sideRoad;
							}
						}
						ConnectWithRoad(_c1,a,_c2,b,_roadSelfChunk,rt);
					}
				}
			}

			// Picks the main road inside an x=0 chunk with a seeded random depth-first walk over
			// the inside adjacency, from dot 0 to the last dot. Each step takes a random neighbour
			// not on the path and deletes that edge from both adjacency copies; a dot with no
			// unused neighbour is popped. For edges 0-1, 1-2, 1-3 and 2-4 with goal 4, trying 3
			// pops it, then 1 goes to 2 and 2 to 4, giving path 0,1,2,4.
			if (hasMainRoad)
			if (_c1.x==0 && _c2.x==0)
			{
				// A copy, so the walk can delete edges without changing the dots.
				List<List<int>> connectedDotIDsInSameChunk = new List<List<int>>();

				for (int a=0;a<chunks[_roadSelfChunk].dots.Count;a++)
				{
					connectedDotIDsInSameChunk.Add(new List<int>());
					connectedDotIDsInSameChunk[connectedDotIDsInSameChunk.Count-1].AddRange(chunks[_roadSelfChunk].dots[a].connectedDotIDsInSameChunk);
				}

				List<int> pathIDs = new List<int>();
				pathIDs.Add(0);
				int counter = 0;
				int random = 0;
				int newID;
				System.Random rnd = new System.Random(mapSetting.seed+_roadSelfChunk.GetHashCode());
				while (pathIDs[pathIDs.Count-1]!=chunks[_roadSelfChunk].dots.Count-1 && counter < 10000)
				{
					counter++;
					
					bool removeCurrentPath=true;
					for (int a=0;a<connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]].Count;a++)
					{
						if (!pathIDs.Contains(connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]][a]))
						{
							removeCurrentPath = false;
							break;
						}
					}

					if (removeCurrentPath || connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]].Count==0)
					{
						pathIDs.RemoveAt(pathIDs.Count-1);
					}
					else
					{
						do
						{
							random = rnd.Next(0,connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]].Count);
						}while(pathIDs.Contains(connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]][random]));

						if (pathIDs.Contains(connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]][random]))
						{
							pathIDs.RemoveAt(pathIDs.Count-1);
						}
						else
						{
							newID= connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]][random];
							connectedDotIDsInSameChunk[pathIDs[pathIDs.Count-1]].RemoveAt(random);
							connectedDotIDsInSameChunk[newID].Remove(pathIDs[pathIDs.Count-1]);
							pathIDs.Add(newID);
						}
					}
				}

				// For each consecutive pair on the path, the matching inside road is marked main,
				// swapped if needed so it runs from pathIDs[a] to pathIDs[a+1], and its index is
				// recorded in mainRoad.
				for (int a=0;a<pathIDs.Count-1;a++)
				for (int b=0;b<chunks[_roadSelfChunk].roads.Count;b++)
				{
					if (chunks[_roadSelfChunk].roads[b].chunk1.Equals(_roadSelfChunk)
					&& 	chunks[_roadSelfChunk].roads[b].chunk2.Equals(_roadSelfChunk))
					{
						if     (	chunks[_roadSelfChunk].roads[b].id1 == pathIDs[a] 
							&&	chunks[_roadSelfChunk].roads[b].id2 == pathIDs[a+1])
						{
							chunks[_roadSelfChunk].mainRoad.Add(b);
							chunks[_roadSelfChunk].roads[b].roadType = roadTypeEmu.mainRoad;
							break;
						}
						else if(chunks[_roadSelfChunk].roads[b].id2 == pathIDs[a] 
							&&  chunks[_roadSelfChunk].roads[b].id1 == pathIDs[a+1])
						{
							chunks[_roadSelfChunk].mainRoad.Add(b);
							chunks[_roadSelfChunk].roads[b].Swap();
							chunks[_roadSelfChunk].roads[b].roadType = roadTypeEmu.mainRoad;
							break;
						}
					}
				}
			}
		}
		else
		{
			Vector3d posMid;
			double dist;
			bool add;
			roadTypeEmu rt;
			for (int a = 0;a<_d1.Count;a++)
			{
				for (int b=0;b<_d2.Count;b++)
				{
					add = true;
					posMid = (_d1[a].pos+_d2[b].pos)*0.5f;
					dist = (_d1[a].pos-posMid).magnitude;
					for (int c=0;c<_d1.Count;c++)
					{
						if (c!=a) if ((_d1[c].pos-posMid).magnitude < dist)
						{
							add = false;
							break;
						}
					}
					for (int c=0;c<_d2.Count;c++)
					{
						if (c!=b) if ((_d2[c].pos-posMid).magnitude < dist)
						{
							add = false;
							break;
						}
					}
					if (plussz!=null)for (int e=0;e<plussz.Count;e++)
					{
						if ((plussz[e].pos-posMid).magnitude < dist)
						{
							add = false;
							break;
						}
					}
					if (add && HasCommonNeighbor(_c1,_c2,a,b)) add = false;
					if (add)
					{
						if (hasMainRoad && _c1.x==0 && _c2.x==0)
						{
							// Across a border, only a link between one chunk's first dot and the
							// other's last dot becomes main road. With _c1 at the higher offset,
							// that joins _c1's lowest-z dot to _c2's highest-z dot.
							if ( (a==0 && b==_d2.Count-1) || (a==_d1.Count-1 && b==0))
							{
								rt = roadTypeEmu.mainRoad;
							}
							else if (new System.Random(mapSetting.seed+_d1[a].pos.noy.GetHashCode()+_d2[b].pos.noy.GetHashCode()).NextDouble() < emptySideRoadChance)
							{
									rt = roadTypeEmu.sideRoadEmpty;
							}
							else
							{
								rt = roadTypeEmu.sideRoad;
							}
						}
						else
						{
							if (new System.Random(mapSetting.seed+_d1[a].pos.noy.GetHashCode()+_d2[b].pos.noy.GetHashCode()).NextDouble() < emptySideRoadChance)
							{
									rt = roadTypeEmu.sideRoadEmpty;
							}
							else
							{
								rt = roadTypeEmu.sideRoad;
							}
						}
						ConnectWithRoad(_c1,a,_c2,b,_roadSelfChunk,rt);
						// Only this branch records the index here; inside a chunk the path search
						// does it.
						if (rt==roadTypeEmu.mainRoad)chunks[_roadSelfChunk].mainRoad.Add(chunks[_roadSelfChunk].roads.Count-1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Rejects a link that would close a triangle through a shared neighbour. dotClass keeps
	/// default reference equality, so dots match only as the same object. For two different chunks,
	/// each list holds dots of its own chunk, so no match is found.
	/// </summary>
	public bool HasCommonNeighbor(Vector3d chunk1, Vector3d chunk2, int id1, int id2)
	{
		List<dotClass> sameDot1 = NeighborDots(chunk1,id1);
		List<dotClass> sameDot2 = NeighborDots(chunk2,id2);

		for (int d=0;d<sameDot1.Count;d++)
		for (int e=0;e<sameDot2.Count;e++)
		{
			if (sameDot1[d].Equals(sameDot2[e]))return true;
		}		

		return false;
	}
	/// <summary>
	/// Returns the dots joined to dot _dotId by roads of _chunk whose two ends lie in one chunk;
	/// border roads are skipped.
	/// </summary>
	public List<dotClass> NeighborDots(Vector3d _chunk,int _dotId)
	{
		List<dotClass> dots=new List<dotClass>();
		foreach(roadClass roadTMP in chunks[_chunk].roads)
		{
			if (roadTMP.chunk1.Equals(roadTMP.chunk2))
			{
				if (roadTMP.id1 == _dotId)
				{
					if (chunks.TryGetValue(roadTMP.chunk2,out Ndcc))dots.Add(Ndcc.dots[roadTMP.id2]);
				}
				else if (roadTMP.id2 == _dotId)
				{
					if (chunks.TryGetValue(roadTMP.chunk1,out Ndcc))dots.Add(Ndcc.dots[roadTMP.id1]);
				}
			}
		}
		return dots;
	}

	/// <summary>
	/// Noise settings for PointOnRoad's sideways offset. There are octaves+1 = 3 layers, each with
	/// half the amplitude and twice the frequency of the one before, starting at amplitude 400 over
	/// a 2000-unit scale.
	/// </summary>
	int octaves=2;
	double persistence=0.5f;
	double lacunarity=2f;
	double ampl = 400;
	double freq = 2000;
	/// <summary>
	/// Taper bounds, as a share of road length from the nearer end, over which the sideways offset
	/// and the terrain height fade in.
	/// </summary>
	double startEndNoiseMarginMin=0.1f;
	double startEndNoiseMarginMax=0.25f;

	double startEndHeightMarginMin=0.1f;
	double startEndHeightMarginMax=0.25f;
	/// <summary>
	/// Projects _pos horizontally onto the straight segment between the road's dots, clamped to its
	/// ends, then shifts it sideways by fractal noise sampled at the projected point. The shift is
	/// weighted by 0.5-|end-0.5|, the share of length to the nearer end, mapped by InverseLerp
	/// between 0.1 and 0.25 and eased; at end 0.8 the share is 0.2, which maps to about 0.67 before
	/// easing. With _useHeight the height is the terrain height blended toward the nearer dot's
	/// height by a like weight, plus offsetty; otherwise _pos.y is kept.
	/// </summary>
	public Vector3d PointOnRoad(roadClass _road, Vector3d _pos,bool _useHeight)
	{
		Vector3d result;

		Vector3d posFrom,posTo,toDir,tfpVect;

		Vector3d fromDir;

		posFrom = chunks[_road.chunk1].dots[_road.id1].pos;
		posTo = chunks[_road.chunk2].dots[_road.id2].pos;

		toDir	= posTo-posFrom;
		toDir.y=0;

		fromDir = toDir.normalized;

		result = _pos-posFrom;
		result.y=0;

		tfpVect = Vector3d.Project(result,fromDir);
		// A point behind the start or past the end is clamped to that dot, and end becomes 0 or 1
		// below.
		if (Vector3d.Dot(tfpVect,toDir)<0)
		{
			result = posFrom;
		}
		else if (tfpVect.magnitude>toDir.magnitude)
		{
			result=posTo;
		}
		else
		{
			result = posFrom+tfpVect;
		}

		double height = 0;
		double upscale=1;
		double freqs=1;
		for (int a=0;a<=octaves;a++)
		{
			height+=NoiseS3D.Noise(result.x/freq*freqs,result.z/freq*freqs)*ampl*upscale;
			upscale*=persistence;
			freqs*=lacunarity;
		}


		double end;

		if (Vector3d.Dot(tfpVect,toDir)<0)
		{
			end=0;
		}
		else if (tfpVect.magnitude>toDir.magnitude)
		{
			end = 1;
		}
		else
		{
			end = Mathd.InverseLerp(0,toDir.magnitude,tfpVect.magnitude);
		}
		// The cross product with up gives the road's horizontal sideways direction.
		result += Vector3d.Cross(fromDir,Vector3d.up)*height*mainscript.Sine01FromLinear01(Mathd.InverseLerp(startEndNoiseMarginMin,startEndNoiseMarginMax,0.5f-Mathd.Abs(end-0.5f)));
		result.y=_pos.y;

		if (_useHeight && terrainSettings!=null)
		{
			result.y = terrainSettings.Height(result);

			double heighttmpsmooth = mainscript.Sine01FromLinear01(Mathd.InverseLerp(startEndHeightMarginMin,startEndHeightMarginMax,0.5f-Mathd.Abs(end-0.5f)));
			if (end < 0.5f)
			{
				result.y = Mathd.Lerp(posFrom.y,result.y,heighttmpsmooth);
			}
			else
			{
				result.y = Mathd.Lerp(posTo.y,result.y,heighttmpsmooth);
			}

			result.y+=offsetty;
		}

		return result;
	}

	/// <summary>
	/// With side roads on, the chunk must be loaded and fully traced. With only the main road,
	/// chunks off x=0 count as done, since they are never created; with neither kind on, every
	/// chunk counts as done.
	/// </summary>
	public bool ChunkDone(Vector3d _chunk)
	{
		if (hasSideRoad)
		{
			return chunks.TryGetValue(_chunk, out dccc)&&dccc.Done();
		}
		else if (hasMainRoad)
		{
			return _chunk.x != 0||(chunks.TryGetValue(_chunk, out dccc)&&dccc.Done());
		}
		return true;
	}
	/// <summary>
	/// Checks the chunk at _gpos and the three chunks across its nearest corner, picked by which
	/// side of the chunk position _gpos lies on, with zero counted as positive. A point 100 along x
	/// and 50 back on z also checks offsets (1,0), (0,-1) and (1,-1).
	/// </summary>
	public bool RoadsDoneAtPlace(Vector3d _gpos)
	{
		Vector3d lposCenter;
		lposCenter = mainscript.GetChunkPos(_gpos,0,0,chunkSize);
		if (!ChunkDone(lposCenter)) return false;

		int xsgn = (int)Mathd.Sign(_gpos.x-lposCenter.x);
		int ysgn = (int)Mathd.Sign(_gpos.z-lposCenter.z);
		if (xsgn==0)xsgn=1;
		if (ysgn==0)ysgn=1;

		lposCenter = mainscript.GetChunkPos(_gpos,xsgn,0,chunkSize);
		if (!ChunkDone(lposCenter)) return false;
		lposCenter = mainscript.GetChunkPos(_gpos,0,ysgn,chunkSize);
		if (!ChunkDone(lposCenter)) return false;
		lposCenter = mainscript.GetChunkPos(_gpos,xsgn,ysgn,chunkSize);
		if (!ChunkDone(lposCenter)) return false;

		return true;
	}

	/// <summary>
	/// Search radii: 1 gives 3x3 blocks of chunks and of inner cells.
	/// </summary>
	int baround=1;
	int iaround=1;

	/// <summary>
	/// Gathers roads that have elements indexed in the 3x3 inner cells around _pos, looking in each
	/// loaded chunk of the 3x3 around it; _align filters only when hasMainRoad is set. A road
	/// listed in several cells appears once per cell. With _notJustChunks, an empty result widens
	/// to all roads of those chunks, then to all loaded roads. Untraced roads are traced before
	/// returning.
	/// </summary>
	public List<roadClass> RoadsNear(Vector3d _pos, bool _notJustChunks,poiGenScript.alignToRoadEmu _align)
	{
		List<roadClass> result = new List<roadClass>();
		List<Vector3d> lposAround = new List<Vector3d>();
		List<Vector3d> ipos = new List<Vector3d>();

		Vector3d lpos;
		for (int a=-baround;a<=baround;a++)for (int b=-baround;b<=baround;b++)
		{
			lpos = mainscript.GetChunkPos(_pos,b,a,chunkSize);
			if (chunks.ContainsKey(lpos))lposAround.Add(lpos);
		}

		for (int a=-iaround;a<=iaround;a++)for (int b=-iaround;b<=iaround;b++)
		{
			ipos.Add(mainscript.GetChunkPos(_pos,b,a,innerChunkSize));
		}

		foreach(Vector3d tbr in lposAround)
		for (int a=0;a<ipos.Count;a++)
        {
            if (chunks[tbr].innerChunks.TryGetValue(ipos[a],out icc0)&&icc0.roads != null)
			{
				for (int b=0;b<icc0.roads.Count;b++)
				{
					if (!hasMainRoad || CheckAlignRoad(chunks[tbr].roads[icc0.roads[b].roadId].roadType,_align)) result.Add(chunks[tbr].roads[icc0.roads[b].roadId]);
				}
			}
        }
		

		if (_notJustChunks)
		{
			//increase
			if (result.Count==0)
			{
				foreach(Vector3d tbr in lposAround)
				{
					foreach(roadClass rc in chunks[tbr].roads)
					{
						if (!hasMainRoad || CheckAlignRoad(rc.roadType,_align)) result.Add(rc);
					}
				}
			}
			//increase end
			//increase
			if (result.Count==0)
			{
				foreach(KeyValuePair<Vector3d,dotChunkClass> tbr in chunks)
				foreach(roadClass rc in tbr.Value.roads)
				{
					if (!hasMainRoad || CheckAlignRoad(rc.roadType,_align)) result.Add(rc);
				}
			}
			//increase end
		}

		foreach(roadClass rc in result) if (!rc.generated) rc.Generate(this);

		return result;
    }

    /// <summary>
    /// anyRoad matches every type, onlyMainRoad only mainRoad, and onlySideRoad both side types;
    /// any other value matches none.
    /// </summary>
    public bool CheckAlignRoad(roadTypeEmu _roadType,poiGenScript.alignToRoadEmu _alignType)
    {
        return _alignType == poiGenScript.alignToRoadEmu.anyRoad || (_alignType == poiGenScript.alignToRoadEmu.onlyMainRoad && _roadType==roadTypeEmu.mainRoad) || (_alignType == poiGenScript.alignToRoadEmu.onlySideRoad && (_roadType==roadTypeEmu.sideRoad || _roadType == roadTypeEmu.sideRoadEmpty));
    }
    
	/// <summary>
	/// Returns the road whose nearest bone point is horizontally closest to _gpos and sets _result
	/// to that point. For a null or empty list it returns null and _result stays _gpos.
	/// </summary>
	public static roadClass NearestPointOnRoadBone(Vector3d _gpos,List<roadClass> _nearRoads,out Vector3d _result)
	{
		_result=_gpos;
		if (_nearRoads!=null)
		{
			Vector3d lpos,lposProjected;

			double dist,distMin=double.MaxValue;

			roadClass resultRoad=null;

			for(int a=0;a<_nearRoads.Count;a++)
			{
				lpos = NearestPointOnRoadBone(_gpos,_nearRoads[a]);
				lposProjected = lpos;
				lposProjected.y = _gpos.y;
				dist = (lposProjected-_gpos).magnitude;
				if (dist<distMin)
				{
					distMin=dist;
					_result = lpos;
					resultRoad = _nearRoads[a];
				}
			}

			return resultRoad;
		}

		return null;
	}
	
	public static Vector3d NearestPointOnRoadBone(Vector3d _gpos,roadClass _nearRoad)
	{
		Vector3d tmp;
		return NearestPointOnRoadBone(_gpos,_nearRoad,out tmp);
	}
	public static Vector3d NearestPointOnRoadBone(Vector3d _gpos,roadClass _nearRoad,out Vector3d _perpendicular)
	{
		float tmp;
		return NearestPointOnRoadBone(_gpos,_nearRoad,out _perpendicular,out tmp);
	}
	public static Vector3d NearestPointOnRoadBone(Vector3d _gpos,roadClass _nearRoad,out float slope)
	{
		Vector3d tmp;
		return NearestPointOnRoadBone(_gpos,_nearRoad,out tmp,out slope);
	}

	/// <summary>
	/// A coarse pass over sampled elements picks the nearest element, then a fine pass over it and
	/// its two neighbours finds the nearest bone. The adjacent bone on _gpos's side closes a
	/// segment, and _gpos is projected onto it horizontally. The result is lerped in 3D, so it
	/// carries the road's height. A null road gives zero vectors and slope 0.
	/// </summary>
	public static Vector3d NearestPointOnRoadBone(Vector3d _gpos,roadClass _nearRoad,out Vector3d _perpendicular,out float slope)
	{
		if (_nearRoad==null)
		{
			_perpendicular=Vector3d.zero;
			slope=0;
			return Vector3d.zero;
		}
		else
		{
			Vector3d result = _gpos;
			Vector3d dirPart;
			
			Vector3d pos,posProjected;
			Vector3d curr,nextLine,nextElem,from,to,pTo,reft;
			double dist,distMin=double.MaxValue;
			int roadLineID=-1;
			int boneID=-1;
			double length;
			Vector3d perpendicular;
			// Only odd elements are sampled, at their middle bone. The fine pass also covers the
			// element on either side, so the skipped elements are still reached.
			for(int j=1;j<_nearRoad.roadElements.Count;j+=2)
			{
				pos = _nearRoad.roadElements[j].bonePos[_nearRoad.roadElements[j].bonePos.Count/2];
				posProjected = pos;
				posProjected.y = _gpos.y;
				reft = posProjected-_gpos;
				dist = reft.magnitude;
				if (dist<distMin)
				{
					roadLineID=j;
					distMin=dist;
				}
			}
			distMin=double.MaxValue;
			// For roadLineID 3 this searches elements 2, 3 and 4.
			for (int l=roadLineID-1;l<=roadLineID+1;l++)
			{
				if (l>=0 && l<_nearRoad.roadElements.Count)
				{
					for(int j=0;j<_nearRoad.roadElements[l].bonePos.Count;j++)
					{
						pos = _nearRoad.roadElements[l].bonePos[j];
						posProjected = pos;
						posProjected.y = _gpos.y;
						reft = posProjected-_gpos;
						dist = reft.magnitude;
						if (dist<distMin)
						{
							roadLineID=l;
							boneID = j;
							distMin=dist;
							result=pos;
						}
					}
				}
			}
			
			curr=result;
			
			nextLine=result;
			nextElem=result;

			if (boneID-1>=0)
			{
				nextLine=_nearRoad.roadElements[roadLineID].bonePos[boneID-1];
			}
			else
			{
				if (roadLineID-1>=0)
				{
					// Count-2, not Count-1, because the last bone of the previous element is bone 0
					// of this one.
					nextLine=_nearRoad.roadElements[roadLineID-1].bonePos[_nearRoad.roadElements[roadLineID-1].bonePos.Count-2];
				}
			}

			if (roadLineID >=0)
			{if (boneID+1 < _nearRoad.roadElements[roadLineID].bonePos.Count)
			{
				nextElem = _nearRoad.roadElements[roadLineID].bonePos[boneID+1];
			}
			else
			{
				if (roadLineID+1 < _nearRoad.roadElements.Count)
				{
					// Bone 0 of the next element repeats this element's last bone, so bone 1 is
					// the next distinct point.
					nextElem = _nearRoad.roadElements[roadLineID+1].bonePos[1];
				}
			}}


			Vector3d lineDir = _gpos-curr;
			Vector3d dir1 = nextLine-curr;
			lineDir.y=0;
			dir1.y=0;
			lineDir=lineDir.normalized;
			dir1=dir1.normalized;
			// The previous bone is used when _gpos lies less than 90 degrees off the direction
			// toward it; otherwise the next bone is used.
			if (Vector3d.Dot(lineDir,dir1)>0)
			{
				nextElem = nextLine;
			}

			from = curr;			to = nextElem;			pTo = _gpos;
			to.y=0;			from.y=0;			pTo.y=0;

			reft = from-to;
			length = reft.magnitude;

			perpendicular = Vector3d.zero;
			// A zero-length horizontal segment, as when no distinct neighbour bone was found,
			// returns the nearest bone with slope 0.
			if (length==0)
			{
				result=curr;
				slope=0;
			}
			else
			{
				dirPart = to-from;
				perpendicular = Vector3d.Cross(dirPart.normalized,Vector3d.up);

				reft = from-to;
				reft = Vector3d.Project(pTo-to,reft.normalized);
				// The projected length from `to`, divided by the segment length, sets the blend.
				// On a 10-unit segment, a point projecting 3 units from nextElem gets 0.3 and
				// lands 30 percent of the way toward curr.
				result=Vector3d.Lerp(nextElem,curr,reft.magnitude/length);
				// Angle in degrees between the segment and its horizontal projection, so it is
				// never negative.
				slope=Vector3.Angle((Vector3)(nextElem-curr),Vector3.ProjectOnPlane((Vector3)(nextElem-curr),Vector3.up));
			}
			
			_perpendicular = perpendicular;
			return result;
		}
	}
}
