/*
 * An integer pair of x and y coordinates.
 */
using UnityEngine;

public struct Point {
	public int x, y;

	public Point(int _x, int _y){
		x = _x;
		y = _y;
	}

}
