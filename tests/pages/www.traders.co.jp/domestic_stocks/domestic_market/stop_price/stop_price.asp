<html><body><table><tr><td><font size="3" color="#FFFFFF"><b>2024/5/10</b></font></td></tr></table>
<!-- ストップ高銘柄ここから -->
<table><tr><th><a href="http://www.traders.co.jp/domestic_stocks/news/company_news/company_news_list.asp?FLG=0&SC=5721" target="link"><font size="3" class="t_company">5721</font></a></th><td align="center"><font size="2">東証Ｓ</font></td><td><font size="2">エスサーフ</font></td><td align="right"><font size="2">95</font></td><td align="right"><font size="2">+30</font></td><td align="right"><font size="2">+46.2%</font></td><td align="right"><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td></tr></table>
<!-- ストップ高銘柄ここまで -->
<!-- ストップ安銘柄ここから -->
<!-- ストップ安銘柄ここまで -->
</body></html>
