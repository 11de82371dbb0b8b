/*
 * Share outcome whose success flag goes to the PolicyBase constructor.
 */
using UnityEngine;

public class PlusShareResult : PolicyBase {

    public PlusShareResult(bool isSucceeded):base(isSucceeded) {}

};
