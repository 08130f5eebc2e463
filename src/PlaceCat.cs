/*
 * Pairs a place's number with a Cat reference.
 */
using UnityEngine;

public class PlaceCat : MonoBehaviour {
    public int num;
    public Cat cat;
}
