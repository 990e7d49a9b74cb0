/*
 * Serialized references to each interface screen's prefab, from battle and title through win,
 * lose, store, evaluation and high score.
 */
using CommonCode;
using UnityEngine;

[System.Serializable]
public class Vals_UiPfb {
    public RefGameObject _uiBattle;
    public RefGameObject _uiTitle;
    public RefGameObject _uiWin;
    public RefGameObject _uiWin_Final;
    public RefGameObject _uiLose;
    public RefGameObject _uiLose_SoonRestart;
    public RefGameObject _uiCandleBook;
    public RefGameObject _uiStore;
    public RefGameObject _uiEvaluate;
    public RefGameObject _uiHighScore;
}
