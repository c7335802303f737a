// Stand-in for UnityEngine's Matrix4x4 (Unity is not here): written from the game's callers.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        [InlineArray(16)]
        private struct Cells
        {
            private float first;
        }

        private Cells cells;

        public float this[int row, int column]
        {
            get => cells[Index(row, column)];
            set => cells[Index(row, column)] = value;
        }

        private static int Index(int row, int column)
        {
            // Row and column are each checked here, while Unity checks only the combined index row
            // + column * 4, so there [4, 0] gives cell [0, 1] instead of throwing.
            if ((uint)row > 3 || (uint)column > 3)
            {
                throw new IndexOutOfRangeException("Invalid matrix index!");
            }
            return row + column * 4;
        }

        public static Matrix4x4 identity => Scale(Vector3.one);

        public static Matrix4x4 Scale(Vector3 v)
        {
            Matrix4x4 m = default;
            m[0, 0] = v.x;
            m[1, 1] = v.y;
            m[2, 2] = v.z;
            m[3, 3] = 1f;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = default;
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a[row, k] * b[k, column];
                    }
                    m[row, column] = sum;
                }
            }
            return m;
        }
    }
}
