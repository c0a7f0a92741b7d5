/*
 * Builds a MeshCollider for each tile map chunk from the sprite collider shapes of its tiles.
 * Build walks the layers that are not empty and have collider generation on, and within them every
 * non-empty chunk, or only the dirty ones unless forced. For each chunk, BuildLocalMeshForChunk
 * gathers box and mesh collider geometry in chunk-local space. WeldVertices then merges vertices
 * lying within 0.01 of each other, and RemoveDuplicateFaces drops pairs of matching triangles,
 * before the result goes into a new mesh on the chunk's collider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    public static class ColliderBuilder
    {
		public static void Build(tk2dTileMap tileMap, bool forceBuild) {
			// Without forceBuild, chunks not marked Dirty keep their existing collider.
			bool isDirtyBuild = !forceBuild;
			int numLayers = tileMap.Layers.Length;
			for (int layer = 0; layer < numLayers; ++layer) { // through all layers
				
				Layer currentLayer = tileMap.Layers[layer];
				if (currentLayer.IsEmpty || !tileMap.data.Layers[layer].generateCollider)
					continue;
				
				for (int y = 0; y < currentLayer.numRows; ++y) { // through all chunks on that layer
					// baseX and baseY are the chunk's first tile column and row in the layer; with
					// divX and divY of 8, chunk (2, 1) starts at tile (16, 8).
					int baseY = y * currentLayer.divY;
					for (int x = 0; x < currentLayer.numColumns; ++x) { // through all chunks on that layer
						int baseX = x * currentLayer.divX;
						SpriteChunk chunk = currentLayer.GetChunk(x, y);

						if (isDirtyBuild && !chunk.Dirty)
							continue;

						if (chunk.IsEmpty)
							continue;

						BuildForChunk(tileMap, chunk, baseX, baseY);
					}
				}
			}
		}
		
		public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY) {
			Vector3[] vertices = new Vector3[0];
			int[] indices = new int[0];
			
			BuildLocalMeshForChunk(tileMap, chunk, baseX, baseY, ref vertices, ref indices);
			
			// Welding and face removal run only when there are more than two triangles, that is
			// more than 6 indices.
			if (indices.Length > 3 * 2) { // more than 2 triangles
				vertices = WeldVertices(vertices, ref indices);
				indices = RemoveDuplicateFaces(indices);
			}
			
			if (vertices.Length > 0) {
				// Cleanup if it exists
				if (chunk.colliderMesh != null) {
					GameObject.DestroyImmediate(chunk.colliderMesh);
					chunk.colliderMesh = null;
				}
				if (chunk.meshCollider == null) {
					chunk.meshCollider = chunk.gameObject.GetComponent<MeshCollider>();
					if (chunk.meshCollider == null) {
						chunk.meshCollider = chunk.gameObject.AddComponent<MeshCollider>();
					}
				}
				
				// We no longer share meshes
				chunk.colliderMesh = tileMap.GetOrCreateMesh();
				
				chunk.colliderMesh.vertices = vertices;
				chunk.colliderMesh.triangles = indices;
				chunk.colliderMesh.RecalculateBounds();
				
				if (tileMap.serializeRenderData) {
		            chunk.mesh.RecalculateNormals();
				}
				
				chunk.meshCollider.sharedMesh = chunk.colliderMesh;
			} else { // no collider
				chunk.DestroyColliderData(tileMap);
			}
		}
		
		static void BuildLocalMeshForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY, ref Vector3[] vertices, ref int[] indices) {
			List<Vector3> vetList = new List<Vector3>();
			List<int> indList = new List<int>();
			
			int numSprites = tileMap.SpriteCollectionInst.spriteDefinitions.Length;
			int width = tileMap.partitionSizeX;
			int height = tileMap.partitionSizeY;
			Vector3 tileSize = tileMap.data.tileSize;
			
			UnityEngine.Object[] dataTilePrefabs = tileMap.data.tilePrefabs;
			
			float offsetX = 0, offsetY = 0;
			tileMap.data.GetTileOffset(out offsetX, out offsetY);
			
			int[] spriteIds = chunk.spriteIds;
			for (int y = 0; y < height; ++y) {
				// Odd rows, counted from the start of the layer so that neighbouring chunks agree,
				// are shifted by offsetX tiles; an offsetX of 0.5 moves row 3 half a tile along x.
				float currOffset = ((baseY + y) % 2) * offsetX;
				for (int x = 0; x < width; ++x) {
					int spriteId = spriteIds[y * width + x];
					Vector3 pos = new Vector3(tileSize.x * (x + currOffset), tileSize.y * y, 0);
			
					// Tiles with a prefab, and ids outside the sprite collection, add no collider.
					if (spriteId >= 0 && spriteId < numSprites) {
						if (dataTilePrefabs[spriteId] == null) {
							tk2dSpriteDefinition bestDef = tileMap.SpriteCollectionInst.spriteDefinitions[spriteId];
							int baseIndex = vetList.Count;
							if (bestDef.colliderType == tk2dSpriteDefinition.ColliderType.Box) {
								// colliderVertices holds the box centre and then its half extents.
								// A centre of (0.5, 0.5, 0) with half extents (0.5, 0.5, 1) gives
								// corners p0 (0, 0, -1) and p1 (1, 1, 1), measured from the tile
								// position.
								Vector3 center = bestDef.colliderVertices[0] + pos;
								Vector3 origin = bestDef.colliderVertices[1];
								Vector3 p0 = center - origin;
								Vector3 p1 = center + origin;
								// 2-----3
								// |  =  |
								// 0-----1
								vetList.Add(new Vector3(p0.x, p0.y, p0.z)); // 0
								vetList.Add(new Vector3(p0.x, p0.y, p1.z)); // 1
								vetList.Add(new Vector3(p1.x, p0.y, p0.z)); // 2
								vetList.Add(new Vector3(p1.x, p0.y, p1.z)); // 3
								
								vetList.Add(new Vector3(p0.x, p1.y, p0.z)); // 4
								vetList.Add(new Vector3(p0.x, p1.y, p1.z)); // 5
								vetList.Add(new Vector3(p1.x, p1.y, p0.z)); // 6
								vetList.Add(new Vector3(p1.x, p1.y, p1.z)); // 7
								
								// Eight triangles cover the four sides facing along y and x; the
								// two ends facing along z get none.
								int[] indicesTmp = { 
												 2, 1, 0, 3, 1, 2, // bottom
												 4, 5, 6, 6, 5, 7, // top
												 6, 7, 3, 6, 3, 2, // left
												 1, 5, 4, 0, 1, 4  // right
													};
								
								foreach (int ind in indicesTmp) {
									// Offsetting by the vertex count before this tile makes the
									// indices point at this tile's own vertices.
									indList.Add(baseIndex + ind);
								}
							} else if (bestDef.colliderType == tk2dSpriteDefinition.ColliderType.Mesh) {
								for (int i = 0; i < bestDef.colliderVertices.Length; ++i) {
									Vector3 pp = bestDef.colliderVertices[i] + pos;
									vetList.Add(pp);
								}
								
								foreach (int ind in bestDef.colliderIndicesFwd) {
									indList.Add(baseIndex + ind);
								}
							}
						}
					}
				}
			}
			
			vertices = vetList.ToArray();
			indices = indList.ToArray();
		}
		
		/// <summary>
		/// Orders vertices by x, then y, then z, and treats differences of 0.01 or less as equal:
		/// (1.000, 2, 0) and (1.005, 2, 0) compare as 0, while x values of 1.00 against 1.02 give
		/// -1.
		/// </summary>
		static int CompareWeldVertices(Vector3 a, Vector3 b) {
			float epsilon = 0.01f;
			float diff = a.x - b.x;
			if (Mathf.Abs(diff) > epsilon) {
				return (int)Mathf.Sign(diff);
			}
			diff = a.y - b.y;
			if (Mathf.Abs(diff) > epsilon) {
				return (int)Mathf.Sign(diff);
			}
			diff = a.z - b.z;
			if (Mathf.Abs(diff) > epsilon) {
				return (int)Mathf.Sign(diff);
			}
			return 0;
		}
		
		static Vector3[] WeldVertices(Vector3[] vertices, ref int[] indices) {
			// indexMap starts as the identity and is sorted so that near-equal vertices sit next
			// to each other.
			int[] indexMap = new int[vertices.Length];
			for (int i = 0; i < vertices.Length; ++i) {
				indexMap[i] = i;
			}
			
			// Sort vertices by similarity
			System.Array.Sort(indexMap,
				delegate(int a, int b) {
					return CompareWeldVertices(vertices[a], vertices[b]);
				}
			);
			
			// Find duplicates, shuffle - ready for index remapping
			List<Vector3> newVertices = new List<Vector3>();
			int[] newFromOld = new int[vertices.Length];
			// The walk keeps the first vertex of each run of near-equal ones, and newFromOld sends
			// every old index to its run's kept vertex. For example, with A, B and A2 close to A,
			// where A sorts first, old indices 0 and 2 both map to 0 and B maps to 1.
			Vector3 lastVertex = vertices[indexMap[0]];
			newVertices.Add(lastVertex);
			newFromOld[indexMap[0]] = newVertices.Count - 1;
			
			for (int i = 1; i < indexMap.Length; ++i) {
				Vector3 currentVertex = vertices[indexMap[i]];
				if (CompareWeldVertices(currentVertex, lastVertex) != 0) {
					lastVertex = currentVertex;
					newVertices.Add(lastVertex);
					newFromOld[indexMap[i]] = newVertices.Count - 1;
				}
				newFromOld[indexMap[i]] = newVertices.Count - 1;
			}
			
			// Remap
			for (int i = 0; i < indices.Length; ++i) {
				// Indices are rewritten in place through the ref parameter, so the caller's array
				// now refers to the welded list.
				indices[i] = newFromOld[indices[i]];
			}
			
			return newVertices.ToArray();
		}
		
		static int CompareDuplicateFaces(int[] indices, int face0index, int face1index) {
			// indices assumed sorted
			for (int i = 0; i < 3; ++i) {
				// Faces are ordered by their sorted triplets, and the first index that differs
				// decides.
				int diff = indices[face0index + i] - indices[face1index + i];
				if (diff != 0) {
					return diff;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Expects indices to be sorted so in preliminary run, we sort AND store
		/// sorted indices so they don't get lost
		/// </summary>
		static int[] RemoveDuplicateFaces(int[] indices) {
			// Sort indices per-face
			int[] sortedFaceIndices = new int[indices.Length];
			// Each face's indices are sorted in a copy, so the same triangle with either winding
			// compares equal, such as (2, 1, 0) and (0, 1, 2).
			for (int i = 0; i < indices.Length; i += 3) {
				int[] inds = new int[3];
				inds[0] = indices[i+0];
				inds[1] = indices[i+1];
				inds[2] = indices[i+2];
				System.Array.Sort(inds);
				sortedFaceIndices[i+0] = inds[0];
				sortedFaceIndices[i+1] = inds[1];
				sortedFaceIndices[i+2] = inds[2];
			}
			
			// "Pointer" to faces, each points at its first tri index.
			// Sort it based on sorted triangles.
			int[] faceIndices = new int[indices.Length / 3];
			// faceIndices holds each face's starting offset, and sorting it puts matching faces
			// next to each other.
			for (int i = 0; i < indices.Length; i += 3) {
				faceIndices[i / 3] = i;
			}
			
			System.Array.Sort(faceIndices,
				delegate(int a, int b) {
					return CompareDuplicateFaces(sortedFaceIndices, a, b);
				}
			);
			
			// Walk!
			List<int> finalIndices = new List<int>();
			for (int i = 0; i < faceIndices.Length; ++i) {
				if (i != faceIndices.Length - 1) {
					// When a face matches the next one, both are dropped, because the extra ++i
					// skips the partner; a face shared by two touching tiles therefore disappears,
					// and of three matching faces only the third is kept.
					int res = CompareDuplicateFaces(sortedFaceIndices, faceIndices[i+0], faceIndices[i+1]);
					if (res == 0) {
						++i; // Skip duplicate face
						continue;
					}
				}
				
				for (int j = 0; j < 3; ++j) {
					// The output copies the original unsorted indices, so each kept face keeps its
					// winding.
					finalIndices.Add(indices[faceIndices[i] + j]);
				}
			}
			
			return finalIndices.ToArray();
		}
    }
}
