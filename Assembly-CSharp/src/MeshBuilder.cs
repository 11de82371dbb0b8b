/*
 * Gathers vertex positions, UVs and colors, maps the positions through a matrix into a separate
 * list, then appends the mapped vertices with their UVs and colors to buffers the caller supplies.
 * Callers fill Positions, Uvs and Colors, call ApplyTransform, then WriteToBuffers. Only mapped
 * positions are written, so skipping ApplyTransform writes nothing. All vertices share one normal
 * and one tangent.
 */
using UnityEngine;

public class MeshBuilder {
    public DynamicArray<Vector3> Positions = new DynamicArray<Vector3>();
    public DynamicArray<Vector2> Uvs = new DynamicArray<Vector2>();
    public DynamicArray<Color32> Colors = new DynamicArray<Color32>();
    /// <summary>
    /// Holds Positions after ApplyTransform. WriteToBuffers reads only this list, so changes to
    /// Positions are not written until ApplyTransform runs again.
    /// </summary>
    DynamicArray<Vector3> transformedPositions = new DynamicArray<Vector3>();
    private Vector3 normal;
    private Vector4 tangent;

    public void ApplyTransform(Matrix4x4 matrix, bool updateNormal = true)
    {
        if (this.Positions.Count > 0)
        {
            this.transformedPositions.Clear();
            var index = 0;
            var count = this.Positions.Count;
            for (; index < count; index++)
            {
                this.transformedPositions.Add(matrix.MultiplyPoint3x4(this.Positions[index]));
            }

            if (updateNormal)
            {
                // The normal is the matrix image of Vector3.back, so the identity matrix gives
                // (0,0,-1). With updateNormal false, the previous normal and tangent are kept.
                this.normal = matrix.MultiplyVector(Vector3.back).normalized;
                var right = matrix.MultiplyVector(Vector3.right).normalized;
                this.tangent = new Vector4(right.x, right.y, right.z, -1);
            }
        }
        else
        {
            this.transformedPositions.Clear();
        }
    }

    public void WriteToBuffers(DynamicArray<Vector3> positions, DynamicArray<Vector2> uvs, DynamicArray<Color32> colors, DynamicArray<Vector3> normals, DynamicArray<Vector4> tangents)
    {
        if (this.transformedPositions != null && this.transformedPositions.Count > 0)
        {
            if (normals == null)
            {
                for (var i = 0; i < this.transformedPositions.Count; i++)
                {
                    // Uvs and Colors are read at each transformed index, so each must hold at
                    // least as many entries as Positions.
                    positions.Add(this.transformedPositions.Items[i]);
                    uvs.Add(this.Uvs.Items[i]);
                    colors.Add(this.Colors.Items[i]);
                }
            }
            else
            {
                // Tangents are added on this branch too, so a non-null normals buffer needs a
                // non-null tangents buffer.
                for (var i = 0; i < this.transformedPositions.Count; i++)
                {
                    positions.Add(this.transformedPositions.Items[i]);
                    uvs.Add(this.Uvs.Items[i]);
                    colors.Add(this.Colors.Items[i]);
                    normals.Add(this.normal);
                    tangents.Add(this.tangent);
                }
            }
        }
    }

    public bool HasPositions
    {
        get
        {
            return this.Positions.Count > 0;
        }
    }

    public void Clear()
    {
        this.Positions.Clear();
        this.Uvs.Clear();
        this.Colors.Clear();
        this.transformedPositions.Clear();
    }

    public bool IsTransformComplete
    {
        get
        {
            // False when nothing was transformed or Positions changed count since the last
            // ApplyTransform.
            return this.transformedPositions != null && this.transformedPositions.Count > 0 && this.transformedPositions.Count == this.Positions.Count;
        }
    }
}
