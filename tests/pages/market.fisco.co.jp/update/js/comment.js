document.getElementById("ugodeki_uptime").innerHTML = '2024/05/10 15:30';
document.getElementById("ugodeki").innerHTML = '*三井Ｅ＆Ｓ<7003><br />続伸。防衛関連に買い<br />*フジクラ<5803><br />反落。利益確定売り<br />';
